/*
 * Fills one list row for shoes, stored as an add-on. It shows the name as the type, the quantity
 * as a number of games, the price formatted as credits, and a star rating taken from the add-on's
 * effect value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class ShoesItem : ListItem
    {
        public Text Type;
        public Text Duration;
        public Text Price;
        public StarsView stars;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            AddonModel item = data as AddonModel;
            Type.text = item.name;
            Duration.text = item.quantity + " " + MultiLangText.Translate("games").ToLower();
            Price.text = StringUtil.FormatCredits(item.price);
            stars.SetData(item.effect);
        }
    }
}
