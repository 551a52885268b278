/*
 * Fills one list row with an add-on's name as its type and its price formatted as credits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class EquipItem : ListItem
    {
        public Text Type;
        public Text Price;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            AddonModel item = data as AddonModel;
            Type.text = item.name;
            Price.text = StringUtil.FormatCredits(item.price);
        }
    }
}
