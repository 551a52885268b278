/*
 * Fills one list row for a purchasable product. It shows the product's description, the credits it
 * grants through the shared credit formatter, and the product's own price string unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class BankItem : ListItem
    {
        public Text Name;
        public Text Credits;
        public Text Price;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            
            ProductVO item = data as ProductVO;
            Name.text = item.description;
            Credits.text = StringUtil.FormatCredits(item.credits);            
            Price.text = item.priceStr;
        }
    }
}
