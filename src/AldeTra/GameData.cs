/*
 * Loads the game's static catalogue from the file manager into public arrays, then answers lookups
 * by id or code and fetches sprites. Init must run first: it takes the file manager from Core,
 * creates both sprite caches, parses the keeper list, overlays the data and color JSON onto this
 * instance, filters and sorts goalkeepers and shoes, and calls Load on each keeper. Lookups scan
 * arrays linearly; some return null when nothing matches, while others return a fresh default
 * object. Sprite helpers load each Resources sheet once per path into a per-instance cache, and
 * sponsor images are downloaded once per path into a static cache.
 */
namespace AldeTra {

    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class GameData {
        public CountryData[] country;
        public StadiumAddons[] stadium_addons;
        public KeeperModel[] goalkeeper;
        public KeeperLevel[] goalkeeper_level;
        public StadiumTypes[] stadiums;
        public SponsorVO[] sponsors;
        public KeeperList keeperList;
        public AchievementVO []achievements;

        public ActivityTypeVO[] activity_types;
        public ActivityTypeVO[] activity_types_user;
        public AddonModel[] addons;
        public AddonModel[] addons_shoes;
        public AddonModel[] addons_equipment;
        public ProductVO[] credits;
        public TextColorVO[] colors;
        public PredefinedMsgModel[] chats;

        public string[] Languages;


        /// <summary>
        /// Sprite sheets keyed by Resources path. The logo, trophy, help icon and team asset
        /// lookups fill it lazily.
        /// </summary>
        private Dictionary<string, Sprite[]> _cachedSpritesheets;
        /// <summary>
        /// Static cache of sponsor sprites keyed by image path. Each Init replaces it with a new
        /// empty dictionary, which drops earlier downloads.
        /// </summary>
        private static Dictionary<string, Sprite> _spriteCache;

        private FileManager _file;

        public GameData() {}

        public void Init() {
            // Init must run before any lookup, because _file and both caches stay null until this
            // point.
            _file = Core.file;

            _cachedSpritesheets = new Dictionary<string, Sprite[]>();
            _spriteCache = new Dictionary<string, Sprite>();

            // The keeper list is parsed from its own JSON, separate from the main data.
            keeperList = JsonUtility.FromJson<KeeperList>(_file.KeeperData());

            // FromJsonOverwrite fills this instance's public fields from the data JSON and then
            // from the colors JSON. Fields a document lacks keep their current values, so the
            // second call replaces only what it contains.
            JsonUtility.FromJsonOverwrite(_file.Data(), this);
            JsonUtility.FromJsonOverwrite(_file.Colors(), this);

            // Keepers with an id of 0 or below are dropped, and the rest are ordered by id_level.
            // OrderBy is stable, so keepers with equal levels keep their JSON order.
            goalkeeper = goalkeeper.Where (x => x.id > 0).ToArray ();
            goalkeeper = goalkeeper.OrderBy (x => x.id_level).ToArray ();

            // Shoes are ordered by ascending effect.
            addons_shoes = addons_shoes.OrderBy (x => x.effect).ToArray ();
            // Load runs only on the filtered and sorted keepers.
            for(int i = 0; i < goalkeeper.Length; i++){
                goalkeeper [i].Load ();
            }
        }

        /// <summary>
        /// Scans every shoe without stopping, so with duplicate ids the last match wins. Returns
        /// null when nothing matches.
        /// </summary>
        public AddonModel GetShoeByID(string id){
            AddonModel shoe = null;
            foreach (AddonModel s in addons_shoes) {
                if (s.id == id) {
                    shoe = s;
                }
            }
            return shoe;
        }

        /// <summary>
        /// Returns a new empty CountryData rather than null when no id matches. Like GetShoeByID,
        /// it keeps the last match rather than the first.
        /// </summary>
        public CountryData GetCountryById(int id) {
            CountryData countryData = new CountryData();

            foreach (CountryData o in country) {
                if (o.id == id) {
                    countryData = o;
                }
            }

            return countryData;
        }

        /// <summary>
        /// Returns the first user activity type with that id, or null.
        /// </summary>
        public ActivityTypeVO GetUserActivityTypeById(int id) {
            foreach(ActivityTypeVO o in activity_types_user) {
                if (o.id == id) {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Addon ids are strings, so the int id is compared through ToString: 7 matches only "7",
        /// not "07".
        /// </summary>
        public AddonModel GetAddonById(int id) {
            for(int i = 0; i < addons.Length; i++) {
                if (addons[i].id == id.ToString()) {
                    return addons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first addon of the given type id in array order, or null.
        /// </summary>
        public AddonModel GetAddonByType(int typeID) {
            for (int i = 0; i < addons.Length; i++) {
                if (addons[i].id_addon_type == typeID)
                {
                    return addons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same string comparison as GetAddonById, over the equipment list.
        /// </summary>
        public AddonModel GetEquipmentById(int id) {
            for (int i = 0; i < addons_equipment.Length; i++) {
                if (addons_equipment [i].id == id.ToString ()) {
                    return addons_equipment [i];
                }
            }
            return null;
        }
            

        /// <summary>
        /// Matches id against each product's deviceId() value rather than a plain id field. Returns
        /// the first match or null.
        /// </summary>
        public ProductVO GetCreditsById(string id) {
            foreach(ProductVO o in credits) {
                if (o.deviceId() == id) {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first activity type with that id, or null.
        /// </summary>
        public ActivityTypeVO GetActivityTypeById(int id) {
            foreach(ActivityTypeVO o in activity_types) {
                if (o.id == id) {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first keeper with that id, or a new default KeeperModel if none matches.
        /// Only keepers that passed Init's id &gt; 0 filter can match.
        /// </summary>
        public KeeperModel GetKeeperById(int id) {
            KeeperModel keeperModel = new KeeperModel();

            foreach (KeeperModel o in goalkeeper) {
                if (o.id == id) {
                    keeperModel = o;
                    break;
                }
            }

            return keeperModel;
        }

        /// <summary>
        /// Uses the same first-match-or-default pattern over keeper levels, which Init leaves in
        /// JSON order.
        /// </summary>
        public KeeperLevel GetLevelById(int id) {
            KeeperLevel keeperLevel = new KeeperLevel();

            foreach (KeeperLevel o in goalkeeper_level) {
                if (o.id == id) {
                    keeperLevel = o;
                    break;
                }
            }

            return keeperLevel;
        }

        /// <summary>
        /// String overload: an id that does not parse as an int, such as "abc", skips the search
        /// and yields the default KeeperModel.
        /// </summary>
        public KeeperModel GetKeeperById(string id) {
            KeeperModel keeperModel = new KeeperModel();

            int idAux;
            if (Int32.TryParse (id, out idAux)) {
                foreach (KeeperModel o in goalkeeper) {
                    if (o.id == idAux) {
                        keeperModel = o;
                        break;
                    }
                }
            }

            return keeperModel;
        }

        /// <summary>
        /// Unlike the keeper lookups, this returns null when no sponsor has the id.
        /// </summary>
        public SponsorVO GetSponsorById(int id) {
            SponsorVO sponsorData = null;

            foreach (SponsorVO o in sponsors) {
                if (o.id == id) {
                    sponsorData = o;
                    break;
                }
            }

            return sponsorData;
        }


        /// <summary>
        /// Serves a cached sponsor sprite at once. Otherwise it downloads the image, wraps the
        /// whole texture in a sprite pivoted at its centre, caches it under the id the download
        /// reports, and then calls onComplete.
        /// </summary>
        public void GetSponsorSprite(string imagePath, BestHTTP.OnDownloadProgressDelegate onProgress, Action<string, Sprite> onComplete) {
            // Two requests for the same path made before the first download finishes both miss the
            // cache and both download. The later result replaces the cache entry.
            if (_spriteCache.ContainsKey (imagePath)) {
                onComplete.SafeInvoke(imagePath, _spriteCache[imagePath]);
            } else {
                _file.DownloadImage (imagePath, onProgress, (string idd, Texture2D texture) => {
                    // The rect covers the full texture and pivot (0.5, 0.5) centres it, so a
                    // 256x128 texture gives a 256x128 sprite.
                    _spriteCache[idd] = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f));
                    onComplete.SafeInvoke(idd, _spriteCache[idd]);
                });
            }
        }

        /// <summary>
        /// Loads the flag of the first country with that id. With no match, LoadFlag runs on a new
        /// empty CountryData.
        /// </summary>
        public Sprite GetFlagById(int id) {
            CountryData countryData = new CountryData();

            foreach (CountryData o in country) {
                if (o.id == id) {
                    countryData = o;
                    break;
                }
            }

            return countryData.LoadFlag();
        }

        /// <summary>
        /// Same as GetFlagById, but matched on the country code string.
        /// </summary>
        public Sprite GetFlagByCode(string code) {
            CountryData countryData = new CountryData();
            foreach (CountryData o in country) {
                if (o.code == code) {
                    countryData = o;
                    break;
                }
            }

            return countryData.LoadFlag();
        }

        /// <summary>
        /// Forwards to GeLogoById with the id as text, so 3 looks for the sprite "logo3".
        /// </summary>
        public Sprite GetLogoById(int id) {
            return GeLogoById(id.ToString());
        }

        /// <summary>
        /// Looks up the sprite named "logo" plus the id in the common_store_help sheet, loading and
        /// caching the sheet on first use. Returns null when the sheet or the sprite is absent.
        /// </summary>
        public Sprite GeLogoById(string id) {
            string spritename = string.Format("logo{0}", id);
            string assetpath = string.Format("{0}/{1}", "common", "common_store_help");

            Sprite[] spritesFromResource;
            // A cached entry is used only when it is non-null; otherwise the sheet is loaded again
            // from Resources.
            if (_cachedSpritesheets.ContainsKey(assetpath) && _cachedSpritesheets[assetpath] != null) {
                spritesFromResource = _cachedSpritesheets[assetpath];
            } else {
                spritesFromResource = Resources.LoadAll<Sprite>(assetpath);
                if (spritesFromResource != null) {
                    _cachedSpritesheets[assetpath] = spritesFromResource;
                } else {
                    return null;
                }
            }

            // Linear scan by exact sprite name, where the first match wins.
            for (int i = 0; i < spritesFromResource.Length; i++) {
                if (spritesFromResource[i].name == spritename) {
                    return spritesFromResource[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Trophy names are zero-padded to two digits below 10: id 7 gives "trophy07" and id 12
        /// gives "trophy12".
        /// </summary>
        public Sprite GeTrophyById(int id) {
            string spritename = string.Format(id >= 10 ? "trophy{0}" : "trophy0{0}", id);
            // Reads the same sheet as the logo lookup, so both share one cache entry.
            string assetpath = string.Format("{0}/{1}", "common", "common_store_help");

            Sprite[] spritesFromResource;
            if (_cachedSpritesheets.ContainsKey(assetpath) && _cachedSpritesheets[assetpath] != null) {
                spritesFromResource = _cachedSpritesheets[assetpath];
            } else {
                spritesFromResource = Resources.LoadAll<Sprite>(assetpath);
                if (spritesFromResource != null) {
                    _cachedSpritesheets[assetpath] = spritesFromResource;
                } else {
                    return null;
                }
            }

            for (int i = 0; i < spritesFromResource.Length; i++) {
                if (spritesFromResource[i].name == spritename) {
                    return spritesFromResource[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a sprite by its exact name in the shared common_store_help sheet.
        /// </summary>
        public Sprite GeHelpIconByName(string iconName) {
            string assetpath = string.Format("{0}/{1}", "common", "common_store_help");

            Sprite[] spritesFromResource;
            if (_cachedSpritesheets.ContainsKey(assetpath) && _cachedSpritesheets[assetpath] != null) {
                spritesFromResource = _cachedSpritesheets[assetpath];
            } else {
                spritesFromResource = Resources.LoadAll<Sprite>(assetpath);
                if (spritesFromResource != null) {
                    _cachedSpritesheets[assetpath] = spritesFromResource;
                } else {
                    return null;
                }
            }

            for (int i = 0; i < spritesFromResource.Length; i++) {
                if (spritesFromResource[i].name == iconName) {
                    return spritesFromResource[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same cached sheet lookup, but over the alrito_assets sheet with its own cache entry.
        /// </summary>
        public Sprite GetTeamAssetResource(string iconName) {
            string assetpath = string.Format("{0}/{1}", "alrito", "alrito_assets");

            Sprite[] spritesFromResource;
            if (_cachedSpritesheets.ContainsKey(assetpath) && _cachedSpritesheets[assetpath] != null) {
                spritesFromResource = _cachedSpritesheets[assetpath];
            } else {
                spritesFromResource = Resources.LoadAll<Sprite>(assetpath);
                if (spritesFromResource != null) {
                    _cachedSpritesheets[assetpath] = spritesFromResource;
                } else {
                    return null;
                }
            }

            for (int i = 0; i < spritesFromResource.Length; i++) {
                if (spritesFromResource[i].name == iconName) {
                    return spritesFromResource[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Clamps only the upper end: level 10 with 4 stadiums reads stadiums[3]. A negative level
        /// is passed through unchanged.
        /// </summary>
        public int GetNextMinStadiumCapacity(int level){
            if (level > stadiums.Length-1) {
                level = stadiums.Length-1;
            }
            return stadiums [level].capacity_min;
        }

        /// <summary>
        /// Returns -1 for a level outside 0 to Length-1 instead of clamping, unlike
        /// GetNextMinStadiumCapacity.
        /// </summary>
        public int GetMaxStadiumCapacity(int level){
            if (level < 0 || level >= stadiums.Length) {
                return -1;
            }
            return stadiums [level].capacity_max;
        }
    }
}
