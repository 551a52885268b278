/*
 * Response to an addon purchase. Code 0 marks success, and data holds the new credit total and the
 * bought items, which the raw properties rebuild as JSON-style text stamped with the local
 * player's UserID.
 */
using System;
namespace AldeTra
{
    public class BuyAddonResponseVO
    {
        public int code;
        public BuyAddon data;

        public bool sucess
        {
            get { return code == 0 ? true : false; }
        }

        public string rawAddonData
        {
            get
            {
                // Each addon becomes one object, with a comma between items, so two addons give {
                // "_model": { "addons": [{...},{...}]}}. Both data and data.addons must be
                // non-null.
                var raw = "{ \"_model\": { \"addons\": [";
                for (var i = 0; i < data.addons.Length; i++)
                {
                    raw += "{" + "\"id_user\": " + Core.main.player.UserID + ",\"id_addon\": " + data.addons[i].id_addon + ",\"quantity\": " + data.addons[i].quantity + ",\"id_addon_type\": " + data.addons[i].id_addon_type + "}";
                    if (i + 1 < data.addons.Length)
                    {
                        raw += ",";
                    }
                }
                raw += "]}}";
                return raw;
            }
        }
        public string rawShoeData
        {
            get
            {
                // Only the first addon entry is read, so data.addons needs at least one element;
                // rawEquipmentData has the same need.
                return "{ \"_model\": { \"shoes\": [{" + "\"id_user\": " + Core.main.player.UserID + ",\"id\": " + data.addons[0].id_shoes + ",\"quantity\": " + data.addons[0].quantity + "}]}}";
            }
        }
        public string rawEquipmentData
        {
            get{
                return "{ \"_model\": { \"equipment\": [{" + "\"id_user\": " + Core.main.player.UserID + ",\"id\": " + data.addons[0].id_equipment + "}]}}";
            }
        }
    }

    [Serializable]
    public class BuyAddon
    {
        public int credits;
        public Addon[] addons;
    }

    [Serializable]
    public class Addon
    {
        public int quantity;
        public int id_addon;
        public int id_addon_type;
        public int id_shoes;
        public int id_equipment;
    }
}
