/*
 * Fills one list row for a keeper with its name and the minimum price and weekly wage of the
 * keeper's level, each converted to text before credit formatting, plus a star display driven by
 * the level id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class KeeperItem : ListItem
    {
        public Text Name;
        public Text Price;
        public Text Wage;
        public StarsView stars;

        public override void SetData(object data, Color stripeColor)
        {
            base.SetData(data, stripeColor);

            KeeperModel item = data as KeeperModel;
            Name.text = item.name;
            Price.text = StringUtil.FormatCredits(item.level.price_min.ToString());
            Wage.text = StringUtil.FormatCredits(item.level.weekly_wage.ToString());
            stars.SetData(item.id_level);
        }
    }
}
