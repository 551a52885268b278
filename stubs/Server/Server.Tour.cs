// Server stand-in (not the game's real server): tournaments. The Home screens' requests (MossActions
// TOURNAMENT_LIST, PAST_TOURNAMENT_LIST, REGISTERED_PLAYERS, TOURNAMENT_ADD_PLAYER / _REMOVE_PLAYER,
// ADD_TOURNAMENT, STANDINGS_LIST) and the live tournament, run at its start time: TOUR_STARTING to
// the registered players, then a knockout bracket of "tour" matches (StartMatch) with its pushes,
// and TOUR_TABLE, TOUR_CHAT and TOUR_QUIT from the TourLobby. A player is in a running tournament
// while his status is "tour_<id>" (set by the client when it accepts).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    // A place in a finished tournament.
    public class Placing
    {
        public int id_user, pos, prizemoney, finalRound, gf, ga;
    }

    // A bracket game: game k of a round follows games 2k and 2k+1 of the round before; user 0 is an
    // empty side (a bye).
    class TourGame
    {
        public int Round, Index, Winner;
        public int[] Users = new int[2], Score = new int[2];
        public string State = "started";
    }

    // state: 0 open, 1 running (from TOUR_STARTING), 2 finished, 3 did not happen. password: MD5 or null.
    public class Tour
    {
        public int id_tournament, buyIn, maxPlayers, minPlayers = 2, state, pqtour, id_creator;
        public string name = "", gameStart = "", creationDate = "", password;
        public List<int> players = new List<int>();
        public List<Placing> placings = new List<Placing>();
        internal readonly List<int> Invited = new List<int>(), Entrants = new List<int>(), Out = new List<int>();
        internal readonly HashSet<int> Back = new HashSet<int>();     // in the TourLobby (asked for the table) since their last match
        internal readonly List<TourGame> Games = new List<TourGame>();
        internal DateTime Due;
        internal Action Step;           // the next step of the run, due at Due

        public DateTime Start { get { return DateTime.SpecifyKind(DateTime.Parse(gameStart, CultureInfo.InvariantCulture), DateTimeKind.Utc); } }
    }

    public partial class State
    {
        public List<Tour> Tours;

        void LoadTours(JObject seed)
        {
            Tours = seed["tournaments"]?.ToObject<List<Tour>>() ?? new List<Tour>();
            foreach (Tour t in Tours) t.password = string.IsNullOrEmpty(t.password) ? null : Md5(t.password);
        }
    }

    // Seconds a starting tournament waits for its players to accept, the pause before each round and
    // before the prizes, and how long a step waits beyond it for players still on a match's end screen.
    public static class TourClock
    {
        public static double AcceptSeconds = 30, PauseSeconds = 8, BackSeconds = 60;
    }

    partial class Server
    {
        const int TOUR_OPEN = 0, TOUR_RUNNING = 1, TOUR_FINISHED = 2, TOUR_CANCELLED = 3;
        const int ERR_TOUR_NOT_ENOUGH_CREDITS = 1, ERR_TOUR_ADD_PLAYER = 2, ERR_TOUR_CREATE = 4, ERR_TOUR_PASSWORD_INVALID = 8, ERR_TOUR_PASSWORD_REQUIRED = 16;
        const int ACT_TOUR_FEE = 11, ACT_TOUR_PRIZE = 22, ACT_TOUR_REFUND = 27;     // FinancesScreen: tour taxes, awards, other winnings
        static readonly double[] Shares = { 0.6, 0.3, 0.1 };                          // of the fees, as JoinTournamentPanel shows them

        readonly HashSet<(Session, int)> _unlocked = new HashSet<(Session, int)>();   // password tournaments a session opened
        Timer _tourClock;

        void AddTour()
        {
            _handlers["API_TOURNAMENT_LIST"] = OnUser((s, a, vo) => TourList(a, false));
            _handlers["API_PAST_TOURNAMENT_LIST"] = OnUser((s, a, vo) => TourList(a, true));
            _handlers["API_REGISTERED_PLAYERS"] = OnUser(Registered);
            _handlers["API_STANDINGS_LIST"] = OnUser((s, a, vo) => TourOf(vo) == null ? Code(-1) : new { code = 0, data = Standings(TourOf(vo)) });
            _handlers["API_TOURNAMENT_ADD_PLAYER"] = OnUser(AddPlayer);
            _handlers["API_TOURNAMENT_REMOVE_PLAYER"] = OnUser(RemovePlayer);
            _handlers["API_ADD_TOURNAMENT"] = OnUser(CreateTour);
            _handlers["TOUR_TABLE"] = (s, m) =>
            {
                Tour t = TourOf(m.Vo());
                if (t != null && s.Account != null) t.Back.Add(s.Account.id);
                if (t != null) Reply(s, m, Json(new { id_tour = t.id_tournament, t.state, table = t.Games.Select(g => GameVO(t, g)) }));
            };
            _handlers["TOUR_QUIT"] = (s, m) =>
            {
                Tour t = TourOf(m.Vo());
                if (t == null || s.Account == null || t.state != TOUR_RUNNING || !t.Invited.Contains(s.Account.id)) return;
                if (!t.Out.Contains(s.Account.id)) t.Out.Add(s.Account.id);
                if (_games.TryGetValue(s, out Game g) && g.IdTour == t.id_tournament) End(g, g.Of(s));
            };
            _handlers["TOUR_CHAT"] = (s, m) =>
            {
                JObject vo = m.Vo();
                Tour t = TourOf(vo);
                if (t != null && InTour(t).Contains(s) && Str(vo, "chat") != "")
                    foreach (Session p in InTour(t)) Push(p, "TOUR_CHAT", s.UserString(), Json(new { chat = Str(vo, "chat"), id_tour = t.id_tournament }));
            };
            _tourClock = new Timer(_ => TourTick(), null, 250, 250);
        }

        Tour TourOf(JObject vo) { return _state.Tours.FirstOrDefault(t => t.id_tournament.ToString() == Str(vo, "id_tour")); }

        IEnumerable<Session> InTour(Tour t) { return _sessions.Where(x => x.Account != null && x.Status == "tour_" + t.id_tournament).ToList(); }

        Session Present(Tour t, int id)
        {
            Session s = Online(id);
            return s != null && !t.Out.Contains(id) && s.Status == "tour_" + t.id_tournament ? s : null;
        }

        int Prize(Tour t, int pos) { return pos > 3 ? 0 : (int)(t.buyIn * t.players.Count * Shares[pos - 1]); }

        Account TourWinner(Tour t) { return _state.Find(t.placings.FirstOrDefault(p => p.pos == 1)?.id_user ?? 0); }

        // TournamentListResponseVO: the current (or past) tournaments by start, with the caller's credits.
        object TourList(Account a, bool past)
        {
            return new
            {
                code = 0, a.credits,
                data = _state.Tours.Where(t => past ? t.state == TOUR_FINISHED : t.state < TOUR_FINISHED).OrderBy(t => t.Start).Select(t => new
                {
                    t.id_tournament, t.name, usersInTournament = t.players.Count, prizemoney1 = Prize(t, 1), prizemoney2 = Prize(t, 2), prizemoney3 = Prize(t, 3),
                    t.gameStart, t.buyIn, numOfPlayers = t.players.Count, t.minPlayers, t.maxPlayers, timestamp = new DateTimeOffset(t.Start).ToUnixTimeSeconds(),
                    t.state, t.creationDate, t.pqtour, winner = TourWinner(t)?.id ?? 0, winner_name = TourWinner(t)?.club_name ?? "",
                    signed = t.players.Contains(a.id), hasPass = t.password == null ? 0 : 1
                })
            };
        }

        object UserRow(Account a)
        {
            return new { id_user = a.id, a.club_name, a.name, a.id_country, a.id_division, ranking = _state.Ranking(a), a.points, code = _state.CountryCode(a.id_country) };
        }

        // TournamentDetailsResponseVO {code, data: registered players}; a password tournament needs
        // its MD5, which also lets this session join it.
        object Registered(Session s, Account a, JObject vo)
        {
            Tour t = TourOf(vo);
            if (t == null) return Code(-1);
            string pass = Str(vo, "password");
            if (t.password != null && pass == "") return Code(ERR_TOUR_PASSWORD_REQUIRED);
            if (t.password != null && !string.Equals(pass, t.password, StringComparison.OrdinalIgnoreCase)) return Code(ERR_TOUR_PASSWORD_INVALID);
            _unlocked.Add((s, t.id_tournament));
            return new { code = 0, data = t.players.Select(_state.Find).Where(x => x != null).Select(UserRow) };
        }

        // TournamentStandingsResponseVO rows: the final places, or the players so far in sign-up order.
        IEnumerable<object> Standings(Tour t)
        {
            var rows = t.placings.Count > 0 ? t.placings.OrderBy(p => p.pos).ToList()
                : t.players.Select((id, i) => new Placing { id_user = id, pos = i + 1 }).ToList();
            foreach (Placing p in rows)
            {
                Account a = _state.Find(p.id_user);
                if (a != null) yield return new { id_user = a.id, a.club_name, a.name, a.id_country, a.id_division, a.points, code = _state.CountryCode(a.id_country), p.pos, p.prizemoney, p.finalRound, p.gf, p.ga };
            }
        }

        // TournamentAddPlayerResponseVO {code, data: the current list with the new credits}.
        object AddPlayer(Session s, Account a, JObject vo)
        {
            Tour t = TourOf(vo);
            if (t == null || t.state != TOUR_OPEN || t.players.Contains(a.id) || (t.maxPlayers > 0 && t.players.Count >= t.maxPlayers)) return Code(ERR_TOUR_ADD_PLAYER);
            if (t.password != null && !_unlocked.Contains((s, t.id_tournament))) return Code(ERR_TOUR_PASSWORD_REQUIRED);
            if (a.credits < t.buyIn) return Code(ERR_TOUR_NOT_ENOUGH_CREDITS);
            Book(a, ACT_TOUR_FEE, -t.buyIn, t.name);
            t.players.Add(a.id);
            return new { code = 0, data = TourList(a, false) };
        }

        object RemovePlayer(Session s, Account a, JObject vo)
        {
            Tour t = TourOf(vo);
            if (t == null || t.state != TOUR_OPEN || !t.players.Remove(a.id)) return Code(ERR_TOUR_ADD_PLAYER);
            Book(a, ACT_TOUR_REFUND, t.buyIn, t.name);
            return new { code = 0, data = TourList(a, false) };
        }

        // TournamentAddRequestVO {name, date (unix seconds), buyin, maxPlayers, password (MD5 or
        // empty)}: the rules of CreateTournamentPanel, a start ahead of now; the creator signs up.
        object CreateTour(Session s, Account a, JObject vo)
        {
            string name = Str(vo, "name").Trim();
            int buyIn = IntOf(vo, "buyin"), max = IntOf(vo, "maxPlayers");
            long.TryParse(Str(vo, "date"), out long date);
            DateTime start = DateTimeOffset.FromUnixTimeSeconds(Math.Clamp(date, 0, 253402300799)).UtcDateTime;
            if (name.Length < 3 || buyIn < 50 || buyIn > 5000 || max < 0 || start <= DateTime.UtcNow) return Code(ERR_TOUR_CREATE);
            if (a.credits < buyIn) return Code(ERR_TOUR_NOT_ENOUGH_CREDITS);
            string pass = Str(vo, "password");
            Tour t = new Tour
            {
                id_tournament = _state.Tours.Select(x => x.id_tournament).DefaultIfEmpty(0).Max() + 1, name = name, buyIn = buyIn, maxPlayers = max,
                gameStart = start.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), creationDate = State.Now(), id_creator = a.id,
                password = pass == "" ? null : pass.ToLowerInvariant()
            };
            _state.Tours.Add(t);
            Book(a, ACT_TOUR_FEE, -buyIn, name);
            t.players.Add(a.id);
            Log("tournament " + t.id_tournament + " created by " + a.id + " for " + t.gameStart);
            return new { code = 0, data = TourList(a, false) };
        }

        // ---- the live tournament -------------------------------------------------------------------

        // TourVO of the pushes.
        object TourVO(Tour t, int status)
        {
            return new
            {
                id_tour = t.id_tournament, t.name, date = t.gameStart, prizemoney1 = Prize(t, 1), prizemoney2 = Prize(t, 2), prizemoney3 = Prize(t, 3),
                usersInTournament = t.players.Count, status
            };
        }

        // TourGameVO; an empty side has no club name (the bracket shows BYE).
        object GameVO(Tour t, TourGame g)
        {
            Func<int, object> side = i =>
            {
                Account a = _state.Find(g.Users[i]);
                return a == null ? (object)new { id = 0, score = g.Score[i] } : new
                {
                    a.id, a.id_country, countryCode = a.id_country, a.club_name, a.name, score = g.Score[i], a.points, logo = a.id_logo,
                    stadium = a.id_stadium, a.stadium_capacity, associates = a.nsocios, sponsor = a.id_sponsor
                };
            };
            return new { user_1 = side(0), user_2 = side(1), id_winner = g.Winner, id_tour = t.id_tournament, id_game = g.Index.ToString(), id_round = g.Round, state = g.State };
        }

        void TourPush(Tour t, string action, object vo, IEnumerable<Session> to = null)
        {
            foreach (Session p in to ?? InTour(t)) Push(p, action, p.UserString(), Json(vo));
        }

        void After(Tour t, double seconds, Action step)
        {
            t.Due = DateTime.UtcNow.AddSeconds(seconds);
            t.Step = step;
        }

        // Starts the tournaments whose time has come and runs the steps that are due once its players
        // are in the TourLobby. A starting tournament begins early once every invited player has
        // accepted or declined.
        void TourTick()
        {
            lock (_lock)
            {
                try
                {
                    DateTime now = DateTime.UtcNow;
                    foreach (Tour t in _state.Tours.ToList())
                    {
                        if (t.state == TOUR_OPEN && t.Start <= now) Starting(t);
                        else if (t.state == TOUR_RUNNING && t.Entrants.Count == 0 && t.Step != null && t.Invited.All(id => t.Out.Contains(id) || Present(t, id) != null)) t.Due = now;
                        if (t.Step != null && t.Due <= now && (t.Due.AddSeconds(TourClock.BackSeconds) <= now || InTour(t).All(x => t.Back.Contains(x.Account.id))))
                        {
                            Action step = t.Step;
                            t.Step = null;
                            step();
                        }
                    }
                }
                catch (Exception e) { Log("tournament run failed: " + e); }
            }
        }

        // TOUR_STARTING to the registered players online; they accept by taking the status
        // "tour_<id>" or decline with TOUR_QUIT.
        void Starting(Tour t)
        {
            t.state = TOUR_RUNNING;
            t.Invited.AddRange(t.players.Where(id => Online(id) != null));
            Log("tournament " + t.id_tournament + " starting: " + string.Join(",", t.Invited));
            TourPush(t, "TOUR_STARTING", TourVO(t, 0), t.Invited.Select(Online));
            After(t, TourClock.AcceptSeconds, () => Begin(t));
        }

        // Who did not answer is disqualified; with fewer than two (or minPlayers) the tournament does
        // not happen and the fees go back, else TOUR_START and the first round after a pause.
        void Begin(Tour t)
        {
            foreach (int id in t.Invited.Where(id => !t.Out.Contains(id) && Present(t, id) == null).ToList()) Disqualify(t, id);
            t.Entrants.AddRange(t.Invited.Where(id => Present(t, id) != null));
            if (t.Entrants.Count < Math.Max(2, t.minPlayers))
            {
                t.state = TOUR_CANCELLED;
                foreach (Account a in t.players.Select(_state.Find).Where(a => a != null)) Book(a, ACT_TOUR_REFUND, t.buyIn, t.name);
                TourPush(t, "TOUR_NOT_HAPPENING", TourVO(t, 0), t.Invited.Select(Online).Where(x => x != null));
                Log("tournament " + t.id_tournament + " not happening");
                return;
            }
            TourPush(t, "TOUR_START", TourVO(t, 1));
            After(t, TourClock.PauseSeconds, () => Round(t, 0));
        }

        void Disqualify(Tour t, int id)
        {
            if (!t.Out.Contains(id)) t.Out.Add(id);
            Session s = Online(id);
            if (s != null) Push(s, "TOUR_DISQUALIFIED", s.UserString(), Json(TourVO(t, 1)));
        }

        // Pairs round r: the entrants (byes spread so no game has two) or the winners of the round
        // before who are still in the lobby. Byes end at once; the others are tour matches.
        void Round(Tour t, int r)
        {
            List<TourGame> prev = t.Games.Where(g => g.Round == r - 1).ToList();
            int size = 1;
            while (size < t.Entrants.Count) size *= 2;
            int games = r == 0 ? size / 2 : prev.Count / 2, full = size / 2 - (size - t.Entrants.Count), next = 0;
            var play = new List<TourGame>();
            for (int k = 0; k < games; k++)
            {
                TourGame g = new TourGame { Round = r, Index = k };
                if (r == 0) g.Users = new[] { t.Entrants[next++], k < full ? t.Entrants[next++] : 0 };
                else g.Users = new[] { prev[2 * k].Winner, prev[2 * k + 1].Winner };
                for (int i = 0; i < 2; i++)
                    if (g.Users[i] != 0 && Present(t, g.Users[i]) == null)
                    {
                        if (!t.Out.Contains(g.Users[i])) t.Out.Add(g.Users[i]);
                        g.Users[i] = 0;
                    }
                t.Games.Add(g);
                int only = g.Users[0] == 0 ? 1 : 0;
                if (g.Users[0] == 0 || g.Users[1] == 0)
                {
                    g.State = g.Users[only] == 0 ? "canceled" : "ended";
                    g.Winner = g.Users[only];
                    if (g.Winner != 0) g.Score[only] = 3;
                    continue;
                }
                play.Add(g);
            }
            Log("tournament " + t.id_tournament + " round " + r);
            TourPush(t, "TOUR_ROUND_START", new { id_tour = t.id_tournament, id_round = r });
            foreach (TourGame g in play)
                StartMatch(Present(t, g.Users[0]), Present(t, g.Users[1]), "tour", x => GameOver(t, g, x), t.id_tournament, t.name).OnRound = x => Scored(t, g, x);
            if (t.Games.Where(g => g.Round == r).All(g => g.State != "started")) RoundEnd(t, r);
        }

        // TOUR_USER_SCORED {id_tour, id_round, id_game, id_user, score} for each new goal.
        void Scored(Tour t, TourGame g, Game m)
        {
            for (int i = 0; i < 2; i++)
                if (m.Score[i] != g.Score[i])
                {
                    g.Score[i] = m.Score[i];
                    TourPush(t, "TOUR_USER_SCORED", new { id_tour = t.id_tournament, id_round = g.Round, id_game = g.Index.ToString(), id_user = g.Users[i], score = g.Score[i] });
                }
        }

        // A match ended: played out or forfeited, its winner goes on; aborted (nobody started it in
        // time), who was not ready is disqualified and a ready one goes on.
        void GameOver(Tour t, TourGame g, Game m)
        {
            t.Back.ExceptWith(g.Users);
            if (m.Aborted)
            {
                for (int i = 0; i < 2; i++) if (!m.Ready[i]) Disqualify(t, g.Users[i]);
                int ready = Array.IndexOf(m.Ready, true);
                g.Winner = m.Ready.Count(x => x) == 1 ? g.Users[ready] : 0;
                if (g.Winner != 0) g.Score = ready == 0 ? new[] { 3, 0 } : new[] { 0, 3 };
            }
            else
            {
                g.Score = (int[])m.Score.Clone();
                g.Winner = m.Winner.id;
            }
            g.State = m.Aborted || m.Forfeit >= 0 ? "canceled" : "ended";
            TourPush(t, "TOUR_GAME_END", GameVO(t, g));
            if (t.Games.Where(x => x.Round == g.Round).All(x => x.State != "started")) RoundEnd(t, g.Round);
        }

        void RoundEnd(Tour t, int r)
        {
            TourPush(t, "TOUR_ROUND_END", new { id_tour = t.id_tournament, id_round = r });
            if (t.Games.Count(g => g.Round == r) > 1) After(t, TourClock.PauseSeconds, () => Round(t, r + 1));
            else After(t, TourClock.PauseSeconds, () => Finish(t));
        }

        // Places by the round reached, the final's winner first, then goal difference; players who
        // left or were disqualified come last. The first three get their share of the fees.
        void Finish(Tour t)
        {
            t.state = TOUR_FINISHED;
            var rows = t.Entrants.Select(id =>
            {
                var mine = t.Games.Where(g => g.Users.Contains(id)).ToList();
                return new Placing { id_user = id, finalRound = mine.Count == 0 ? -1 : mine.Last().Round, gf = mine.Sum(g => g.Score[Array.IndexOf(g.Users, id)]), ga = mine.Sum(g => g.Score[1 - Array.IndexOf(g.Users, id)]) };
            }).OrderBy(p => t.Out.Contains(p.id_user)).ThenByDescending(p => p.finalRound)
              .ThenByDescending(p => t.Games.Last().Winner == p.id_user).ThenByDescending(p => p.gf - p.ga).ToList();
            for (int i = 0; i < rows.Count; i++)
            {
                Placing p = rows[i];
                Account a = _state.Find(p.id_user);
                p.pos = i + 1;
                if (a == null) continue;
                a.tournaments_played++;
                if (p.pos == 1) a.tournaments_won++;
                p.prizemoney = t.Out.Contains(a.id) ? 0 : Prize(t, p.pos);
                if (p.prizemoney == 0) continue;
                Book(a, ACT_TOUR_PRIZE, p.prizemoney, t.name);
                Session s = Present(t, a.id);
                if (s != null) Push(s, "TOUR_PRIZE", s.UserString(), Json(new { position = p.pos, prize = p.prizemoney.ToString(), reward = "", reward_desc = "" }));
            }
            t.placings.AddRange(rows);
            Log("tournament " + t.id_tournament + " finished, won by " + rows[0].id_user);
            TourPush(t, "TOUR_FINISHED", TourVO(t, 2));
        }
    }
}
