/*
 * Static helper that turns a player's owned addons into game setup. SetupGame clears the selected
 * addon, collects the owned auto-usable addons and stores the highest owned id among the rest in
 * CurrentAddonID. The HideGoalkeeper overloads and IsAddonAutoUsable classify types, and BLACKOUT
 * is the only type that hides the goalkeeper. UseAddonInMe records an addon applied to the local
 * player and starts its looping sound through PlayAddonSound. All state lives in static fields
 * shared by every caller.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldeTra
{
    /// <summary>
    /// Manage the Addons in game
    /// </summary>
    public class AddonsGameHelper
    {
        /// <summary>
        /// -1 means no manually chosen addon, and SetupGame resets to it before scanning.
        /// </summary>
        private static int _currentAddon = -1;

        public static int CurrentAddonID
        {
            get { return _currentAddon; }
            set
            {
                _currentAddon = value;
            }
        }

        /// <summary>
        /// Last addon type applied to the local player; only UseAddonInMe sets it.
        /// </summary>
        private static AddonType _lastAddonUsedOnMe;

        /// <summary>
        /// Only entries with a positive quantity count. Auto-usable types are looked up in game
        /// data and added once per image_id, so two types that share an image give one entry, and a
        /// type missing from game data is skipped. Every other owned type raises CurrentAddonID, so
        /// owning non-auto types 3 and 7 leaves it at 7. Null or empty input returns an empty list
        /// and leaves it at -1.
        /// </summary>
        public static List<AddonModel> SetupGame(AddonResponseModel[] addons, int opId, int division)
        {
            _currentAddon = -1;

            List<AddonModel> autoAddons = new List<AddonModel>();
            if (addons != null && addons.Length > 0)
            {
                for (int i = 0; i < addons.Length; i++)
                {
                    AddonResponseModel owned = addons[i];
                    if (owned.quantity > 0)
                    {

                        if (IsAddonAutoUsable((AddonType)owned.id_addon_type))
                        {
                            AddonModel addon = Core.main.gameData.GetAddonByType(owned.id_addon_type);
                            if (addon != null)
                            {
                                if ((from x in autoAddons where x.image_id == addon.image_id select x).ToList().Count == 0)
                                {
                                    autoAddons.Add(addon);
                                }
                            }
                        }
                        else
                        {
                            if (CurrentAddonID < owned.id_addon_type)
                            {
                                CurrentAddonID = owned.id_addon_type;
                            }
                        }
                    }
                }
            }

            return autoAddons;
        }

        /// <summary>
        /// True if any raw type id is BLACKOUT, and null or empty gives false; unlike the overload
        /// below, quantities are not checked.
        /// </summary>
        public static bool HideGoalkeeper(int[] addons)
        {
            if (addons == null || addons.Length == 0) { return false; }

            for (int i = 0; i < addons.Length; i++)
            {
                if (HideGoalkeeper((AddonType)addons[i]))
                {
                    return true;
                }
            }


            return false;
        }

        public static bool HideGoalkeeper(AddonResponseModel[] addons)
        {
            if (addons == null || addons.Length == 0) { return false; }

            for (int i = 0; i < addons.Length; i++)
            {
                AddonResponseModel owned = addons[i];
                // Entries with a zero or negative quantity cannot hide the goalkeeper.
                if (owned.quantity > 0)
                {
                    if (HideGoalkeeper((AddonType)owned.id_addon_type))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static bool HideGoalkeeper(AddonType type) { return type == AddonType.BLACKOUT; }


        public static bool IsAddonAutoUsable(AddonType type)
        {
            switch (type)
            {
                case AddonType.BLACKOUT:
                case AddonType.RABID_DOG:
                case AddonType.VUVUZELA: return true;
            }

            return false;
        }

        /// <summary>
        /// Ids of zero or below are logged as warnings and ignored. A valid id is stored, and its
        /// sound loops because loop is passed as true.
        /// </summary>
        public static void UseAddonInMe(int id)
        {
            if (id <= 0)
            {
                Log.doLogWarning("Addon to use on me not Valid! id_addon: " + id);
                return;
            }

            Log.doLog("Use addon on me - " + id);
            _lastAddonUsedOnMe = (AddonType)id;
            PlayAddonSound(_lastAddonUsedOnMe, true);
        }

        public static void PlayAddonSound(AddonType type, bool loop, float delay = 0.0f)
        {
            // Only RABID_DOG and VUVUZELA have sounds; every other type, BLACKOUT included, plays
            // nothing.
            switch (type)
            {
                case (AddonType.RABID_DOG):
                    Log.doLog("DOG GAMES ON ME");
                    AudioManager.PlaySound("dog", loop, delay);
                    break;
                case (AddonType.VUVUZELA):
                    Log.doLog("USED VUVUZELA ON ME");
                    AudioManager.PlaySound("vuvuzela", loop, delay);
                    break;
            }
        }

        /// <summary>
        /// These checks take raw type ids and compare them with the AddonType values.
        /// </summary>
        public static bool IsJoker(int id) { return id == (int)AddonType.JOKER; }

        public static bool IsVuvuzela(int id) { return id == (int)AddonType.VUVUZELA; }

        public static bool IsReplace(int id) { return id == (int)AddonType.REPLACE; }

        public static bool IsDogBarking(int id) { return id == (int)AddonType.RABID_DOG; }

        public static void Clear() { }
    }
}
