// Server stand-in (not the game's real server): its in-memory state, seeded from data/seed.json.
// Accounts live here while the process runs; the game catalogue is served as data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public class Owned
    {
        public int id;          // catalogue id (addon, shoes)
        public int quantity;
    }

    public class Season
    {
        public int id_season, id_division, ranking, points, played, matches_win, matches_lost;
        public int goals_scored, goals_conceded, penalty_points, quotas;
    }

    // One credit movement of a club (FINANCIALS): an activity type of FinancesScreen, a
    // positive amount, and the week it fell in (0 = this week; all entries are this season).
    public class Entry
    {
        public int id_activity_type, value, week;
        public string description;
    }

    public partial class Account
    {
        public int id;
        public string username, email, name, club_name, biography = "";
        public string password;             // plain text in the seed only; kept as passHash (MD5 hex)
        public string passHash, facebook_id, facebook_token;
        public int credits, nlogins, id_country, state, guest_user, keeper_price, id_keeper, id_division;
        public int points, id_logo, nsocios, id_sponsor, new_season_info, id_stadium, stadium_capacity;
        public List<Owned> addons = new List<Owned>(), shoes = new List<Owned>();
        public List<int> equipment = new List<int>();
        public List<Season> seasons = new List<Season>();
        public int sponsor_weeks_left;      // weeks left of the sponsor contract
        public List<Entry> ledger = new List<Entry>();
    }

    public partial class State
    {
        public readonly List<Account> Accounts;
        public readonly JObject Catalog;        // the GameData sections, in the client's JSON shape
        public readonly HashSet<string> Failing = new HashSet<string>();   // API actions that answer code -1
        readonly JObject _newUser;

        State(JObject seed)
        {
            Catalog = (JObject)seed["gameData"];
            _newUser = (JObject)seed["newUser"];
            Accounts = seed["users"].ToObject<List<Account>>();
            foreach (Account a in Accounts) SetPassword(a, a.password);
            LoadCommunity(seed);
            LoadInfo(seed);
            LoadPlay(seed);
            LoadTours(seed);
        }

        public static State Load(string path)
        {
            return new State(JObject.Parse(File.ReadAllText(path)));
        }

        public IEnumerable<string> Languages { get { return Catalog["Languages"].Values<string>(); } }

        public string DataJson() { return Catalog.ToString(Formatting.None); }

        public bool HasSponsorImage(string image)
        {
            return Catalog["sponsors"].Any(s => (string)s["image"] == image);
        }

        public static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        static bool IsMd5(string s) { return s.Length == 32 && s.All(Uri.IsHexDigit); }

        // The client may send the MD5 of the password (saved logins always do) or the typed text.
        public static bool PasswordMatches(Account a, string given)
        {
            return a.passHash != null && !string.IsNullOrEmpty(given)
                && (string.Equals(given, a.passHash, StringComparison.OrdinalIgnoreCase) || Md5(given) == a.passHash);
        }

        public static void SetPassword(Account a, string given)
        {
            a.passHash = string.IsNullOrEmpty(given) ? null : IsMd5(given) ? given.ToLowerInvariant() : Md5(given);
            a.password = null;
        }

        public Account Find(string login)
        {
            return Accounts.FirstOrDefault(a => string.Equals(a.username, login, StringComparison.OrdinalIgnoreCase)
                || string.Equals(a.email, login, StringComparison.OrdinalIgnoreCase));
        }

        public Account Find(int id) { return Accounts.FirstOrDefault(a => a.id == id); }

        // A new account starts from the seed's "newUser" defaults.
        public Account Create(string username, string email, string password, string club, int country, bool guest)
        {
            Account a = _newUser.ToObject<Account>();
            a.id = Accounts.Count == 0 ? 1 : Accounts.Max(x => x.id) + 1;
            a.username = username ?? "guest" + a.id;
            a.name = a.username;
            a.email = email ?? "";
            a.club_name = club ?? "Guest " + a.id;
            if (country > 0) a.id_country = country;
            a.guest_user = guest ? 1 : 0;
            SetPassword(a, password);
            Accounts.Add(a);
            return a;
        }

        // Position in the division by points; guests are not ranked.
        public int Ranking(Account a)
        {
            return 1 + Accounts.Count(x => x.guest_user == 0 && x.id_division == a.id_division && x.points > a.points);
        }

        public int AddonType(int idAddon)
        {
            JToken addon = Catalog["addons"].FirstOrDefault(x => (string)x["id"] == idAddon.ToString());
            return addon == null ? 0 : (int)addon["id_addon_type"];
        }

        // LoginResponseVO (also the data of GetUserResponseVO).
        public object LoginVO(Account a)
        {
            return new
            {
                a.id, a.username, password = "", a.name, a.club_name, a.email, a.credits, a.nlogins, a.id_country,
                a.state, a.guest_user, a.biography, a.keeper_price, a.id_keeper, a.id_division, a.points, a.id_logo,
                a.nsocios, a.id_sponsor, a.new_season_info, ranking = Ranking(a), a.id_stadium, a.stadium_capacity,
                addons = a.addons.Select((o, i) => new { id_user = a.id, id_addon = o.id, o.quantity, id = i + 1, id_addon_type = AddonType(o.id) }),
                equipment = a.equipment.Select(e => new { id_user = a.id, id = e }),
                shoes = a.shoes.Select(o => new { id_user = a.id, o.quantity, o.id }),
                time = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
            };
        }
    }
}
