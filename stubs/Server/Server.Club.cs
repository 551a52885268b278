// Server stand-in (not the game's real server): club actions (MossActions KEEPER_UPDATE,
// STADIUM_SEATS_ADD, STADIUM_SEATS_REMOVE, FINANCIALS, SPONSORS_LIST, SPONSORS_USER,
// SPONSORS_UPDATE). Prices come from the game data; every credit movement goes to the club's ledger.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    partial class Server
    {
        // MossErrors stadium bits (src/AldeTra/MossMessages.cs). MossErrors has no keeper, sponsor or
        // store group; those refusals use 1 = not enough credits, 2 = already owned or set, -1 = bad request.
        const int STADIUM_ERR_MINIMUM_LIMIT_EXCEED = 1, STADIUM_ERR_NOT_ENOUGH_CREDITS = 2;
        const int ERR_NOT_ENOUGH_CREDITS = 1, ERR_ALREADY = 2;
        // As StadiumScreen: capacity never below 300 seats, removing costs 2 credits a seat.
        const int MinCapacity = 300, SeatRemoveCost = 2;
        // Activity types that FinancesScreen.UpdateTextValues sums (2, 19, 25 other expenses;
        // 23 general expenses; 27 other winnings).
        const int ACT_KEEPER = 2, ACT_SEATS_ADD = 19, ACT_SEATS_REMOVE = 25, ACT_STORE = 23, ACT_CREDITS = 27;

        void AddClub()
        {
            _handlers["API_KEEPER_UPDATE"] = (s, m) => UserReply(s, m, KeeperUpdate);
            _handlers["API_STADIUM_SEATS_ADD"] = (s, m) => UserReply(s, m, SeatsAdd);
            _handlers["API_STADIUM_SEATS_REMOVE"] = (s, m) => UserReply(s, m, SeatsRemove);
            _handlers["API_FINANCIALS"] = (s, m) => UserReply(s, m, (a, vo) => new
            {
                code = 0,
                data = new { a.credits, week = Finance(a.ledger.Where(e => e.week == 0)), season = Finance(a.ledger) }
            });
            _handlers["API_SPONSORS_LIST"] = (s, m) => UserReply(s, m, (a, vo) => new { code = 0, data = _state.Catalog["sponsors"].Where(x => (int)x["active"] == 1) });
            _handlers["API_SPONSORS_USER"] = (s, m) => UserReply(s, m, SponsorUser);
            _handlers["API_SPONSORS_UPDATE"] = (s, m) => UserReply(s, m, SponsorUpdate);
        }

        // Runs a handler for the logged-in account (code -1 without one) and replies its VO.
        void UserReply(Session s, Msg m, System.Func<Account, JObject, object> handler)
        {
            Reply(s, m, Json(s.Account == null ? new { code = -1 } : handler(s.Account, m.Vo())));
        }

        JToken Item(string section, string id)
        {
            return _state.Catalog[section].FirstOrDefault(x => (string)x["id"] == id);
        }

        // Credits change (+ or -) recorded in the ledger as a positive amount of its activity type.
        static void Book(Account a, int activity, int change, string description)
        {
            a.credits += change;
            a.ledger.Add(new Entry { id_activity_type = activity, value = System.Math.Abs(change), description = description });
        }

        static object Finance(System.Collections.Generic.IEnumerable<Entry> entries)
        {
            return entries.Select(e => new { id_activity_type = e.id_activity_type.ToString(), e.description, value = e.value.ToString() });
        }

        // Signing costs the level's price_min; the club must also afford one weekly wage, as the
        // KeepersScreen buy button requires.
        object KeeperUpdate(Account a, JObject vo)
        {
            JToken keeper = Item("goalkeeper", Str(vo, "id_keeper"));
            JToken level = keeper == null ? null : Item("goalkeeper_level", (string)keeper["id_level"]);
            if (level == null) return new { code = -1 };
            int price = (int)level["price_min"];
            if (a.id_keeper == (int)keeper["id"]) return new { code = ERR_ALREADY };
            if (a.credits < price + (int)level["weekly_wage"]) return new { code = ERR_NOT_ENOUGH_CREDITS };
            Book(a, ACT_KEEPER, -price, (string)keeper["name"]);
            a.id_keeper = (int)keeper["id"];
            a.keeper_price = price;
            return new { code = 0, data = new { a.credits, a.id_keeper } };
        }

        object SeatsAdd(Account a, JObject vo)
        {
            JToken addon = Item("stadium_addons", Str(vo, "id_stadium_addon"));
            if (addon == null) return new { code = -1 };
            int price = (int)addon["price"], seats = (int)addon["seats"];
            if (a.credits < price) return new { code = STADIUM_ERR_NOT_ENOUGH_CREDITS };
            Book(a, ACT_SEATS_ADD, -price, "+" + seats + " seats");
            return Stadium(a, (int)addon["id"], seats);
        }

        object SeatsRemove(Account a, JObject vo)
        {
            int seats = (int?)vo["seats"] ?? 0;
            if (seats <= 0) return new { code = -1 };
            int code = (a.stadium_capacity - seats < MinCapacity ? STADIUM_ERR_MINIMUM_LIMIT_EXCEED : 0)
                | (a.credits < seats * SeatRemoveCost ? STADIUM_ERR_NOT_ENOUGH_CREDITS : 0);
            if (code != 0) return new { code };
            Book(a, ACT_SEATS_REMOVE, -seats * SeatRemoveCost, "-" + seats + " seats");
            return Stadium(a, 0, -seats);
        }

        // StadiumUpdateResponseVO; the stadium level is the last one whose capacity_min is reached.
        object Stadium(Account a, int addon, int seats)
        {
            a.stadium_capacity += seats;
            a.id_stadium = _state.Catalog["stadiums"].Where(x => (int)x["capacity_min"] <= a.stadium_capacity).Select(x => (int)x["id"]).DefaultIfEmpty(1).Max();
            return new { code = 0, data = new { a.stadium_capacity, a.credits, a.id_stadium, id_stadium_addon = addon, seats } };
        }

        object SponsorUser(Account a, JObject vo)
        {
            JToken sponsor = Item("sponsors", a.id_sponsor.ToString());
            if (sponsor == null) return new { code = 1 };
            return new { code = 0, data = new { a.id_sponsor, contract_time = (int)sponsor["contract_time"], duration_left = a.sponsor_weeks_left, fee = (int)sponsor["fee"] } };
        }

        // A club with a sponsor keeps it until the contract ends; the reply's data is the new id.
        object SponsorUpdate(Account a, JObject vo)
        {
            JToken sponsor = Item("sponsors", Str(vo, "id_sponsor"));
            if (sponsor == null || (int)sponsor["active"] != 1) return new { code = -1, data = "" };
            if (Item("sponsors", a.id_sponsor.ToString()) != null) return new { code = ERR_ALREADY, data = "" };
            a.id_sponsor = (int)sponsor["id"];
            a.sponsor_weeks_left = (int)sponsor["duration"];
            return new { code = 0, data = a.id_sponsor.ToString() };
        }
    }
}
