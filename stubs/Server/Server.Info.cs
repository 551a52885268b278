// Server stand-in (not the game's real server): information actions (MossActions
// CHAMPIONSHIP_TABLE, PAST_SEASONS, OVERALL_STATS, HALL_OF_FAME, MUSEUM, TEAM_NEWS, HOME_NEWS),
// computed from the played matches, the accounts' past seasons and the activity lines in state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    // A played match; user 1 is the home club. Whoever runs matches adds them here.
    public class Result
    {
        public int id, id_season, id_user1, id_user2, score1, score2, spectators;
        public string type = "league", date = "";       // "league" | "duel" | "tour"; "yyyy-MM-dd HH:mm:ss"

        public int Winner { get { return score1 > score2 ? id_user1 : score2 > score1 ? id_user2 : 0; } }
        public bool Has(int user) { return id_user1 == user || id_user2 == user; }
        public int GoalsOf(int user) { return user == id_user1 ? score1 : score2; }
        public int Dif(int user) { return user == id_user1 ? score1 - score2 : score2 - score1; }
    }

    // An activity line: of gameData.activity_types_user (Home news), or, when team is set, of
    // gameData.activity_types (the club's own news). args fill [a],[b],[c].
    public class News
    {
        public int id_user, id_activity_type, value, operation, id_season;
        public string args = "", date = "";
        public bool team;
    }

    public partial class State
    {
        public int Season;              // the current season; finished ones are in each account's seasons
        public List<Result> Results;
        public List<News> News;

        void LoadInfo(JObject seed)
        {
            Season = (int?)seed["season"] ?? 1;
            Results = seed["results"]?.ToObject<List<Result>>() ?? new List<Result>();
            News = seed["news"]?.ToObject<List<News>>() ?? new List<News>();
        }

        public string CountryCode(int id)
        {
            return (string)Catalog["country"].FirstOrDefault(c => (int)c["id"] == id)?["code"] ?? "";
        }
    }

    partial class Server
    {
        const int PAGE = 10, HOF_PLAYED = 1, HOF_WON = 2, HOF_ASSOCIATE = 8, HOF_ROWS = 10, NEWS_ROWS = 20;

        void AddInfo()
        {
            _handlers["API_CHAMPIONSHIP_TABLE"] = OnUser(Table);
            _handlers["API_PAST_SEASONS"] = (s, m) => Reply(s, m, Json(new
            {
                code = 0,
                data = _state.Accounts.SelectMany(a => a.seasons).Select(x => x.id_season).Where(x => x < _state.Season)
                    .Distinct().OrderByDescending(x => x).Select(x => new { id = SeasonId(x) })
            }));
            _handlers["API_OVERALL_STATS"] = OnUser(Stats);
            _handlers["API_GET_HALL_OF_FAME"] = (s, m) => Reply(s, m, Json(HallOfFame(IntOf(m.Vo(), "id_table"))));
            _handlers["API_MUSEUM"] = OnUser((s, a, vo) => new
            {
                code = 0,
                data = _state.Catalog["achievements"].Where(x => Earned(a, (int)x["type"])).Select(x => new { id = (int)x["id"] })
            });
            _handlers["API_TEAM_NEWS"] = OnUser(TeamNews);
            _handlers["API_GET_HOME_NEWS"] = (s, m) => Reply(s, m, Json(HomeNews()));
        }

        // A season's id as the client names the current one (ServerTime.GetSeason): seasons are
        // months, the current one is this month.
        string SeasonId(int season) { return DateTime.Now.AddMonths(season - _state.Season).ToString("yyyy'/'MM"); }

        int SeasonOf(string id)
        {
            DateTime d;
            return DateTime.TryParseExact(id, "yyyy'/'MM", null, System.Globalization.DateTimeStyles.None, out d)
                ? _state.Season - (DateTime.Now.Year - d.Year) * 12 - DateTime.Now.Month + d.Month : _state.Season;
        }

        // The current season's standing of an account: its league points, and its matches of this
        // season's league results.
        Season Standing(Account a)
        {
            var games = _state.Results.Where(r => r.type == "league" && r.id_season == _state.Season && r.Has(a.id)).ToList();
            return new Season
            {
                id_season = _state.Season, id_division = a.id_division, ranking = _state.Ranking(a), points = a.points, played = games.Count,
                matches_win = games.Count(r => r.Winner == a.id), matches_lost = games.Count(r => r.Winner != 0 && r.Winner != a.id),
                goals_scored = games.Sum(r => r.GoalsOf(a.id)), goals_conceded = games.Sum(r => r.GoalsOf(a.id) - r.Dif(a.id))
            };
        }

        // ChampionshipTableRequestVO {id_division, id_page, id_season}: the player's division (the
        // client always asks division 1), ten rows a page; page -1 is the page holding the player,
        // an empty or unknown season the current one.
        object Table(Session s, Account a, JObject vo)
        {
            int season = SeasonOf(Str(vo, "id_season")), page = Str(vo, "id_page") == "" ? -1 : IntOf(vo, "id_page");
            Season mine = a.seasons.FirstOrDefault(x => x.id_season == season);
            int division = mine != null ? mine.id_division : a.id_division;
            var rows = season == _state.Season
                ? _state.Accounts.Where(x => x.guest_user == 0 && x.id_division == division).Select(x => (x, st: Standing(x)))
                    .OrderByDescending(r => r.st.points).ThenByDescending(r => r.st.matches_win).ThenBy(r => r.x.club_name).ToList()
                : _state.Accounts.Select(x => (x, st: x.seasons.FirstOrDefault(y => y.id_season == season)))
                    .Where(r => r.st != null && r.st.id_division == division).OrderBy(r => r.st.ranking).ToList();
            int totalPages = Math.Max(1, (rows.Count + PAGE - 1) / PAGE);
            if (page < 0) page = Math.Max(0, rows.FindIndex(r => r.x == a)) / PAGE;
            page = Math.Min(page, totalPages - 1);
            return new
            {
                code = 0,
                data = new
                {
                    totalPages, page, offset = page * PAGE,
                    list = rows.Skip(page * PAGE).Take(PAGE).Select(r => new
                    {
                        id_user = r.x.id, r.x.id_country, r.st.points, division = r.st.id_division, r.x.club_name, r.st.matches_win,
                        r.st.matches_lost, r.st.played, code = _state.CountryCode(r.x.id_country)
                    })
                }
            };
        }

        // GameResultVO of a match seen by one of its players (the opponent's name and country).
        object GameResult(Result r, int user)
        {
            if (r == null) return new { };
            Account other = _state.Find(r.id_user1 == user ? r.id_user2 : r.id_user1);
            return new
            {
                r.id_user1, r.id_user2, score_user1 = r.score1, score_user2 = r.score2, r.spectators, id_winner = r.Winner, r.type,
                oponent_name = other?.club_name ?? "", dif = r.Dif(user), id_country = other?.id_country ?? 0, r.date
            };
        }

        // UserStatsVO: every match of the player in state, its last ten, its seasons and tours.
        object Stats(Session s, Account a, JObject vo)
        {
            var games = _state.Results.Where(r => r.Has(a.id)).OrderByDescending(r => r.date).ToList();
            int played = games.Count, won = games.Count(r => r.Winner == a.id);
            return new
            {
                code = 0,
                data = new
                {
                    division = a.id_division, played, matches_win = won, matches_lost = games.Count(r => r.Winner != 0 && r.Winner != a.id),
                    goals_scored = games.Sum(r => r.GoalsOf(a.id)), goals_conceded = games.Sum(r => r.GoalsOf(a.id) - r.Dif(a.id)),
                    a.points, season = SeasonId(_state.Season), win_percent = (played == 0 ? 0 : Math.Round(100.0 * won / played)) + "%",
                    ranking = _state.Ranking(a), seasons_played = a.seasons.Count, seasons_won = a.seasons.Count(x => x.ranking == 1),
                    tours_played = a.tournaments_played, tours_won = a.tournaments_won,
                    big_win = GameResult(games.Where(r => r.Dif(a.id) > 0).OrderByDescending(r => r.Dif(a.id)).FirstOrDefault(), a.id),
                    big_lose = GameResult(games.Where(r => r.Dif(a.id) < 0).OrderBy(r => r.Dif(a.id)).FirstOrDefault(), a.id),
                    most_goals = GameResult(games.OrderByDescending(r => r.GoalsOf(a.id)).FirstOrDefault(), a.id),
                    least_goals = GameResult(games.OrderBy(r => r.GoalsOf(a.id)).FirstOrDefault(), a.id),
                    games = games.Take(10).Select(r => GameResult(r, a.id))
                }
            };
        }

        // HallOfFameRequestVO {id_table}: a mask of HallOfFameTables; the reply code is the mask of
        // the tables returned (played, won, associate), -1 when none of them was asked.
        object HallOfFame(int tables)
        {
            int code = tables & (HOF_PLAYED | HOF_WON | HOF_ASSOCIATE);
            if (code == 0) return new { code = -1 };
            Func<Func<Account, int>, JArray> top = total => JArray.FromObject(_state.Accounts.Where(a => a.guest_user == 0)
                .Select(a => new { id_user = a.id, a.id_division, a.club_name, code = _state.CountryCode(a.id_country), total = total(a) })
                .Where(x => x.total > 0).OrderByDescending(x => x.total).ThenBy(x => x.club_name).Take(HOF_ROWS));
            JObject data = new JObject();
            if ((code & HOF_PLAYED) != 0) data["played"] = top(a => _state.Results.Count(r => r.Has(a.id)));
            if ((code & HOF_WON) != 0) data["won"] = top(a => _state.Results.Count(r => r.Winner == a.id));
            if ((code & HOF_ASSOCIATE) != 0) data["associate"] = top(a => a.nsocios);
            return new { code, data };
        }

        // Achievement types of the catalogue: 1 a season won, 2 a tournament won, 3 a promotion
        // (a later division above an earlier one; division 1 is the top).
        static bool Earned(Account a, int type)
        {
            List<int> divisions = a.seasons.Select(x => x.id_division).Append(a.id_division).ToList();
            return type == 1 ? a.seasons.Any(x => x.ranking == 1)
                : type == 2 ? a.tournaments_won > 0
                : type == 3 && divisions.Where((d, i) => divisions.Skip(i + 1).Any(later => later < d)).Any();
        }

        static string Args(params object[] parts) { return string.Join(",", parts.Select(p => p.ToString().Replace(",", ""))); }

        // ActivityVO lines: every decided match (activity type 1 "[a] beat [b] [c]") and the user
        // activity lines in state, newest first.
        object HomeNews()
        {
            var matches = _state.Results.Where(r => r.Winner != 0).Select(r => new { r, w = _state.Find(r.Winner), l = _state.Find(r.Winner == r.id_user1 ? r.id_user2 : r.id_user1) })
                .Where(x => x.w != null && x.l != null)
                .Select(x => new { id_activity_type = 1, args = Args(x.w.club_name, x.l.club_name, x.r.GoalsOf(x.w.id) + " - " + x.r.GoalsOf(x.l.id)), x.r.date });
            var lines = _state.News.Where(n => !n.team).Select(n => new { n.id_activity_type, n.args, n.date });
            return new { code = 0, data = matches.Concat(lines).OrderByDescending(x => x.date).Take(NEWS_ROWS) };
        }

        // TeamNewsVO lines of the club: its home matches' ticket income (activity type 1, at the
        // ticket price of its stadium) and its own activity lines in state, newest first.
        object TeamNews(Session s, Account a, JObject vo)
        {
            JToken stadium = _state.Catalog["stadiums"].FirstOrDefault(x => (int)x["id"] == a.id_stadium);
            var matches = _state.Results.Where(r => r.id_user1 == a.id).Select(r => new { r, tickets = (int)(r.spectators * (double)(stadium?[r.type == "league" ? "ticket_league" : "ticket_cup"] ?? 0)) })
                .Select(x => new News
                {
                    id_activity_type = 1, args = Args(_state.Find(x.r.id_user2)?.club_name ?? "", "", x.tickets), value = x.tickets, operation = 1,
                    id_season = x.r.id_season, date = x.r.date
                });
            var lines = matches.Concat(_state.News.Where(n => n.team && n.id_user == a.id)).OrderByDescending(n => n.date).Take(NEWS_ROWS);
            return new { code = 0, data = lines.Select(n => new { n.id_activity_type, n.args, n.value, n.operation, id_season = SeasonId(n.id_season), n.date }) };
        }
    }
}
