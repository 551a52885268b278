/*
 * Fills one list row with an add-on's name and description joined by a colon, its quantity
 * followed by the translated, lower-cased word for games, and its price formatted as credits.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class AddonItem : ListItem
    {
        private const string _name_format = "{0} : {1}";

        public Text Name;
        public Text Duration;
        public Text Price;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            AddonModel item = data as AddonModel;
            //build the name
            string name = string.Format(_name_format, item.name, item.description);
            Name.text = name;
            Duration.text = item.quantity + " " + MultiLangText.Translate("games").ToLower();
            Price.text = StringUtil.FormatCredits(item.price);
        }
    }
}
