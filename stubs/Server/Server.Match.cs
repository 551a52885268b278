// Server stand-in (not the game's real server): matches between two connected players. Lobby
// requests (MossActions GAME_REQUEST, GAME_REQUEST_ACCEPTED / _REJECTED / _CANCELED), the match
// (GAME_PLAYER_READY, ROUND_GET_QUESTION, ROUND_SHOOT_RESULT, ROUND_SIDE_RESULT, USE_JOKER,
// USE_REPLACE, GAME_CHAT, GAME_CANCELLED) and the pushes the Lobby and Game scenes read. Other
// areas (tournaments) start a match with StartMatch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    // A quiz question of the seed: difficulty 1-3, four answers, the index of the right one.
    public class Question
    {
        public int id, level, correct;
        public string lang = "", question = "";
        public string[] answers;
    }

    public partial class State
    {
        public List<Question> Questions;

        void LoadPlay(JObject seed) { Questions = seed["questions"]?.ToObject<List<Question>>() ?? new List<Question>(); }
    }

    // Server timings in seconds: how long both players have to get ready, and the pause after a
    // round result (and before the first round) so the clients can play the shot.
    public static class MatchClock
    {
        public static double HandshakeSeconds = 10, RoundPauseSeconds = 3;
    }

    // A question as one player got it: the answers shuffled, Correct the index of the right one,
    // Level the shot level (1-6) it was asked for.
    class Asked
    {
        public Question Q;
        public string[] Answers;
        public int Correct, Level;
        public string Lang;
    }

    // A match. Player 0 is the first (home) club and shoots in the even rounds.
    public class Game
    {
        public int Id, IdTour, Round = -1, Shots, Assistance, Forfeit = -1;     // Forfeit: the player who cancelled or left
        public string Type, TourName = "";
        public Session[] Players;
        public Account[] Users;
        public readonly int[] Score = new int[2], Saves = new int[2];
        public bool Over, Aborted;
        public Result Result;                   // the booked result; null when aborted
        public Action<Game> OnEnd, OnRound;      // OnRound: after each round's result
        internal readonly bool[] Ready = new bool[2], UsedUsable = new bool[2];
        internal readonly HashSet<int> Used = new HashSet<int>();
        internal Asked Asked;
        internal int Answer = -1, Tick;
        internal string AttackSide, DefenseSide;
        internal Timer Timer;

        public int Attacker { get { return Round % 2; } }
        public int Of(Session s) { return Array.IndexOf(Players, s); }
        public Account Winner { get { return Score[0] > Score[1] ? Users[0] : Score[1] > Score[0] ? Users[1] : null; } }
    }

    partial class Server
    {
        const string LOBBY = "championship";
        const int REGULAR_ROUNDS = 10, BLACKOUT = 1, VUVUZELA = 3, JOKER = 4, REPLACE = 5;
        const int WIN_POINTS = 3, FORFEIT_POINTS = 1, WIN_PRIZE = 300, ACT_TICKETS = 0, ACT_WINNINGS = 8;
        static readonly string[] Sides = { "left", "center", "right" };

        // An invitation: a duel to one player, or a league search that asks the lobby's free
        // players one after another.
        class Invite
        {
            public Session From, To;
            public string Type;
            public bool Search;
            public readonly HashSet<Session> Asked = new HashSet<Session>();
        }

        readonly List<Invite> _invites = new List<Invite>();
        readonly Dictionary<Session, Game> _games = new Dictionary<Session, Game>();
        int _gameIds;

        void AddMatch()
        {
            _handlers["GAME_REQUEST"] = GameRequest;
            _handlers["GAME_REQUEST_ACCEPTED"] = (s, m) => Answered(s, m, true);
            _handlers["GAME_REQUEST_REJECTED"] = (s, m) => Answered(s, m, false);
            _handlers["GAME_REQUEST_CANCELED"] = (s, m) => { foreach (Invite i in _invites.Where(x => x.From == s).ToList()) Cancel(i); };
            _handlers["GAME_PLAYER_READY"] = InGame((g, i, s, vo) =>
            {
                if (g.Round >= 0 || g.Ready[i]) return;
                g.Ready[i] = true;
                if (!g.Ready.All(r => r)) return;
                foreach (Account a in g.Users) Spend(a);
                After(g, MatchClock.RoundPauseSeconds, () => NextRound(g));
            });
            _handlers["ROUND_GET_QUESTION"] = InGame((g, i, s, vo) =>
            {
                if (i != g.Attacker || g.Asked != null) return;
                g.Asked = Ask(IntOf(vo, "level"), Str(vo, "lang"), g.Used);
                Push(s, "ROUND_GET_QUESTION", s.UserString(), Json(QuestionVO(g.Asked, g.Round)));
            });
            _handlers["ROUND_SHOOT_RESULT"] = InGame((g, i, s, vo) =>
            {
                if (i != g.Attacker || g.Asked == null || g.AttackSide != null || IntOf(vo, "round") != g.Round) return;
                int answer = IntOf(vo, "answer");
                g.Answer = answer >= 0 && answer < 4 ? answer : -1;
                g.AttackSide = Side(Str(vo, "side"), g.Asked.Level);
                Resolve(g);
            });
            _handlers["ROUND_SIDE_RESULT"] = InGame((g, i, s, vo) =>
            {
                if (i == g.Attacker || g.Round < 0 || g.DefenseSide != null || IntOf(vo, "round") != g.Round) return;
                g.DefenseSide = Side(Str(vo, "side"), 6);
                Resolve(g);
            });
            _handlers["USE_JOKER"] = (s, m) => UseAddon(s, m, JOKER);
            _handlers["USE_REPLACE"] = (s, m) => UseAddon(s, m, REPLACE);
            _handlers["GAME_CHAT"] = InGame((g, i, s, vo) =>
            {
                string chat = Str(vo, "chat");
                if (chat != "") foreach (Session p in g.Players) Push(p, "GAME_CHAT", s.UserString(), Json(new { chat }));
            });
            _handlers["GAME_CANCELLED"] = InGame((g, i, s, vo) => End(g, i));
        }

        // Runs h for a player's running match: (match, his index, session, request VO).
        Action<Session, Msg> InGame(Action<Game, int, Session, JObject> h)
        {
            return (s, m) => { Game g; if (_games.TryGetValue(s, out g)) h(g, g.Of(s), s, m.Vo()); };
        }

        // GameChallengeVO {id, type, room}: with an id a duel to that player, who must be in the
        // lobby and free of matches and invitations; without one a league search.
        void GameRequest(Session s, Msg m)
        {
            if (s.Account == null || _games.ContainsKey(s)) return;
            JObject vo = m.Vo();
            int id;
            if (!int.TryParse(Str(vo, "id"), out id))
            {
                // Another player searching is paired at once; else the lobby's free players are asked.
                Invite waiting = _invites.FirstOrDefault(x => x.Search && x.From != s && x.From.Room == s.Room);
                if (waiting == null)
                {
                    LeaveInvites(s);
                    Next(new Invite { From = s, Type = "league", Search = true });
                    return;
                }
                _invites.Remove(waiting);
                if (waiting.To != s) Push(waiting.To, "GAME_REQUEST_CANCELED", waiting.From.UserString(), "{}");
                StartMatch(waiting.From, s, "league", null);
                return;
            }
            LeaveInvites(s);
            Session to = Online(id);
            if (to == null || to == s || to.Room != LOBBY || _games.ContainsKey(to) || _invites.Any(x => x.From == to || x.To == to))
                Push(s, "GAME_REQUEST_UNAVAILABLE", (to ?? s).UserString(), "{}");
            else Offer(new Invite { From = s, To = to, Type = Str(vo, "type") == "" ? "duel" : Str(vo, "type") });
        }

        // Asks a random free lobby player not asked yet, or tells the searcher nobody is free.
        void Next(Invite i)
        {
            _invites.Remove(i);
            Session[] free = InRoom(LOBBY, i.From).Where(x => x.Available && !_games.ContainsKey(x) && !i.Asked.Contains(x)
                && !_invites.Any(y => y.From == x || y.To == x)).ToArray();
            if (free.Length == 0)
            {
                Push(i.From, "GAME_REQUEST_NO_ONE", i.From.UserString(), "{}");
                return;
            }
            i.To = free[Rand.Next(free.Length)];
            Offer(i);
        }

        // The invitee gets GAME_REQUEST {type} with the requester in the user slot.
        void Offer(Invite i)
        {
            i.Asked.Add(i.To);
            _invites.Add(i);
            Push(i.To, "GAME_REQUEST", i.From.UserString(), Json(new { type = i.Type }));
        }

        void Cancel(Invite i)
        {
            _invites.Remove(i);
            Push(i.To, "GAME_REQUEST_CANCELED", i.From.UserString(), "{}");
        }

        // A refusal: a search asks the next free player, a duel's requester is told.
        void Refused(Invite i)
        {
            if (i.Search) Next(i);
            else
            {
                _invites.Remove(i);
                Push(i.From, "GAME_REQUEST_REJECTED", i.To.UserString(), "{}");
            }
        }

        // RequestData {id_opponent}: the invitee's answer to that requester. Accepting an
        // invitation that is gone answers GAME_REQUEST_CANCELED.
        void Answered(Session s, Msg m, bool accepted)
        {
            Invite i = _invites.FirstOrDefault(x => x.To == s && x.From.Id == Str(m.Vo(), "id_opponent"));
            if (i == null && accepted) Push(s, "GAME_REQUEST_CANCELED", s.UserString(), "{}");
            if (i == null) return;
            if (!accepted) Refused(i);
            else
            {
                _invites.Remove(i);
                StartMatch(i.From, s, i.Type, null);
            }
        }

        // Withdraws the invitations a player made and refuses the ones he was asked.
        void LeaveInvites(Session s)
        {
            foreach (Invite i in _invites.Where(x => x.From == s).ToList()) Cancel(i);
            foreach (Invite i in _invites.Where(x => x.To == s).ToList()) Refused(i);
        }

        // A player who logs out or drops: his invitations go, his match is forfeited, his training booked.
        void LeavePlay(Session s)
        {
            LeaveInvites(s);
            Game g;
            if (_games.TryGetValue(s, out g)) End(g, g.Of(s));
            FinishTraining(s);
        }

        // Starts a match between two logged-in players; a is the first (home) club. Pending
        // invitations of both are dropped and a match either is in is forfeited. Both get
        // GAME_STARTING and GAME_START (their GameModel); the rounds start once both sent
        // GAME_PLAYER_READY, or GAME_HANDSHAKE_TIMEOUT aborts it. onEnd runs once when it ends:
        // played out, forfeited or aborted (see Game). Call it under the server lock.
        internal Game StartMatch(Session a, Session b, string type, Action<Game> onEnd, int idTour = 0, string tourName = "")
        {
            Game g = new Game { Id = ++_gameIds, Type = type, IdTour = idTour, TourName = tourName ?? "", Players = new[] { a, b }, Users = new[] { a.Account, b.Account }, OnEnd = onEnd };
            foreach (Session p in g.Players)
            {
                Game old;
                LeaveInvites(p);
                if (_games.TryGetValue(p, out old)) End(old, old.Of(p));
                _games[p] = g;
            }
            Account home = g.Users[0];
            int crowd = Math.Min(home.stadium_capacity, home.stadium_capacity / 2 + 2 * (home.nsocios + g.Users[1].nsocios));
            g.Assistance = type == "duel" ? crowd / 2 : crowd;
            Log("match " + g.Id + " (" + type + "): " + home.id + " v " + g.Users[1].id);
            for (int i = 0; i < 2; i++) Push(g.Players[i], "GAME_STARTING", g.Players[1 - i].UserString(), Json(new { type }));
            for (int i = 0; i < 2; i++)
                Push(g.Players[i], "GAME_START", g.Players[1 - i].UserString(), Json(new
                {
                    id_first = home.id, g.Users[i].id_keeper, id_tour = idTour, tour = new { id = idTour, name = g.TourName }, type,
                    opponent = GamePlayer(g.Users[1 - i]), stadium = new { id = home.id_stadium, capacity = home.stadium_capacity, sponsor = home.id_sponsor, assistance = g.Assistance },
                    score1 = 0, score2 = 0
                }));
            After(g, MatchClock.HandshakeSeconds, () => End(g, -1, true));
            return g;
        }

        // GamePlayerVO: the club, its keeper, worn kit and boots (the first with uses left), its wins
        // in its last five matches and the types of its automatic add-ons.
        internal object GamePlayer(Account a)
        {
            JToken k = Item("goalkeeper", a.id_keeper.ToString());
            return new
            {
                a.id, logo = a.id_logo, a.points, id_equipment = a.equipment.FirstOrDefault(), a.name, a.club_name,
                lastVictories = _state.Results.Where(r => r.Has(a.id)).OrderByDescending(r => r.date).Take(5).Count(r => r.Winner == a.id),
                id_addons = a.addons.Where(o => o.quantity > 0).Select(o => _state.AddonType(o.id)).Where(t => t >= BLACKOUT && t <= VUVUZELA).Distinct(),
                associates = a.nsocios,
                keeper = new { id = (int?)k?["id"] ?? 0, level = (int?)k?["id_level"] ?? 0, name = (string)k?["name"] ?? "", type = (int?)k?["id_type"] ?? 0 },
                id_boots = a.shoes.FirstOrDefault(o => o.quantity > 0)?.id ?? 0
            };
        }

        // A match spends one of each automatic add-on (blackout, dog, vuvuzela) and one use of the worn boots.
        void Spend(Account a)
        {
            foreach (Owned o in a.addons.Where(o => o.quantity > 0 && _state.AddonType(o.id) >= BLACKOUT && _state.AddonType(o.id) <= VUVUZELA)) o.quantity--;
            Owned boots = a.shoes.FirstOrDefault(o => o.quantity > 0);
            if (boots != null) boots.quantity--;
        }

        // Runs act once after a delay under the server lock, unless the match ended or another
        // step was scheduled first.
        void After(Game g, double seconds, Action act)
        {
            g.Timer?.Dispose();
            int tick = ++g.Tick;
            g.Timer = new Timer(_ =>
            {
                lock (_lock)
                {
                    try { if (g.Tick == tick && !g.Over) act(); }
                    catch (Exception e) { Log("match " + g.Id + " failed: " + e); }
                }
            }, null, TimeSpan.FromSeconds(seconds), Timeout.InfiniteTimeSpan);
        }

        // ROUND_START {round, turn}: "attack" for the shooter, "defense" for the keeper.
        void NextRound(Game g)
        {
            g.Round++;
            g.Asked = null;
            g.Answer = -1;
            g.AttackSide = g.DefenseSide = null;
            for (int i = 0; i < 2; i++)
                Push(g.Players[i], "ROUND_START", g.Players[i].UserString(), Json(new { round = g.Round, turn = i == g.Attacker ? "attack" : "defense" }));
        }

        // A question of the difficulty a shot level asks (levels 1-2 easy, 3-4 medium, 5-6 hard), in
        // the client's language when the seed has it, one not asked yet while any is left.
        Asked Ask(int level, string lang, HashSet<int> used)
        {
            level = Math.Clamp(level, 1, 6);
            List<Question> pool = _state.Questions.Where(q => q.level == (level + 1) / 2).ToList();
            if (pool.Count == 0) pool = _state.Questions.ToList();
            if (pool.Any(q => q.lang == lang)) pool = pool.Where(q => q.lang == lang).ToList();
            if (pool.Any(q => !used.Contains(q.id))) pool = pool.Where(q => !used.Contains(q.id)).ToList();
            Question pick = pool[Rand.Next(pool.Count)];
            used.Add(pick.id);
            int[] order = Enumerable.Range(0, 4).OrderBy(x => Rand.Next()).ToArray();
            return new Asked { Q = pick, Level = level, Lang = lang, Answers = order.Select(x => pick.answers[x]).ToArray(), Correct = Array.IndexOf(order, pick.correct) };
        }

        static object QuestionVO(Asked a, int round)
        {
            return new { round, a.Q.question, level = a.Level, ans0 = a.Answers[0], ans1 = a.Answers[1], ans2 = a.Answers[2], ans3 = a.Answers[3] };
        }

        // Shots at levels 1-2 go to the centre (as the client's ball animation draws them); an
        // unknown side is the centre.
        static string Side(string side, int level) { return level <= 2 || !Sides.Contains(side) ? "center" : side; }

        // A wrong answer misses the goal; a right one is saved when the keeper dives to its side, else scores.
        static string Shot(bool right, string attack, string defense) { return !right ? "miss" : attack == defense ? "defense" : "goal"; }

        // Once both the shot and the dive are in: ROUND_RESULT {round, score1, score2, answer,
        // correct, goal, attack_side, defense_side, level} to both. Ten rounds (five shots each),
        // then pairs of sudden death until a pair ends with the scores apart.
        void Resolve(Game g)
        {
            if (g.AttackSide == null || g.DefenseSide == null) return;
            string goal = Shot(g.Answer == g.Asked.Correct, g.AttackSide, g.DefenseSide);
            if (goal == "goal") g.Score[g.Attacker]++;
            if (goal == "defense") g.Saves[1 - g.Attacker]++;
            g.Shots++;
            string result = Json(new
            {
                round = g.Round, score1 = g.Score[0], score2 = g.Score[1], answer = g.Answer, correct = g.Asked.Correct, goal,
                attack_side = g.AttackSide, defense_side = g.DefenseSide, level = g.Asked.Level
            });
            foreach (Session p in g.Players) Push(p, "ROUND_RESULT", p.UserString(), result);
            g.OnRound?.Invoke(g);
            if (g.Round >= REGULAR_ROUNDS - 1 && g.Round % 2 == 1 && g.Score[0] != g.Score[1]) End(g, -1);
            else After(g, MatchClock.RoundPauseSeconds, () => NextRound(g));
        }

        // USE_JOKER / USE_REPLACE, while the shooter's question is open: one of the player's
        // add-ons of that type is spent (one joker or replace a match, as the client allows). The
        // joker answers QuestionData {code, wrongs: two wrong answers}; the replace answers {code}
        // and a new ROUND_GET_QUESTION of the same level. The opponent gets use_addon
        // (AddonResponseModel). Refused: code 1.
        void UseAddon(Session s, Msg m, int type)
        {
            Game g;
            int i = _games.TryGetValue(s, out g) ? g.Of(s) : -1;
            Owned o = i < 0 || i != g.Attacker || g.Asked == null || g.AttackSide != null || g.UsedUsable[i] ? null
                : g.Users[i].addons.FirstOrDefault(x => x.quantity > 0 && _state.AddonType(x.id) == type);
            if (o == null)
            {
                Reply(s, m, Json(new { code = 1, wrongs = new int[0] }));
                return;
            }
            o.quantity--;
            g.UsedUsable[i] = true;
            if (type == JOKER)
                Reply(s, m, Json(new
                {
                    code = 0, level = g.Asked.Level, g.Asked.Q.question,
                    wrongs = Enumerable.Range(0, 4).Where(x => x != g.Asked.Correct).OrderBy(x => Rand.Next()).Take(2)
                }));
            else
            {
                Reply(s, m, Json(new { code = 0 }));
                g.Asked = Ask(g.Asked.Level, g.Asked.Lang, g.Used);
                Push(s, "ROUND_GET_QUESTION", s.UserString(), Json(QuestionVO(g.Asked, g.Round)));
            }
            Push(g.Players[1 - i], "use_addon", s.UserString(), Json(new { id_user = g.Users[i].id, id_addon = o.id, o.quantity, o.id, id_addon_type = type }));
        }

        // Ends a match once. Aborted: both get GAME_HANDSHAKE_TIMEOUT and nothing is booked.
        // Forfeited by player `quitter`: the other wins, by at least 3-0. Otherwise played out.
        // The home club gets the tickets (spectators x the stadium's league or cup price); a league
        // win gives points and a prize, a league forfeit costs points. The result goes to
        // State.Results and each player gets GAME_END {score, scoreOp, saves, savesOp, credits,
        // assistance, rounds, points, pointsDif, pointsOp, pointsDifOp, profit, status, id_winner}
        // from his side, status "ended" or "canceled" (forfeit).
        void End(Game g, int quitter, bool aborted = false)
        {
            if (g.Over) return;
            g.Over = true;
            g.Aborted = aborted;
            g.Forfeit = quitter;
            g.Timer?.Dispose();
            foreach (Session p in g.Players) if (_games.TryGetValue(p, out Game cur) && cur == g) _games.Remove(p);
            Log("match " + g.Id + (aborted ? " aborted" : " ended " + g.Score[0] + "-" + g.Score[1] + (quitter >= 0 ? ", forfeit by " + g.Users[quitter].id : "")));
            if (aborted)
            {
                foreach (Session p in g.Players) Push(p, "GAME_HANDSHAKE_TIMEOUT", p.UserString(), "{}");
                g.OnEnd?.Invoke(g);
                return;
            }
            if (quitter >= 0 && g.Score[1 - quitter] - g.Score[quitter] < 3)
            {
                g.Score[1 - quitter] = 3;
                g.Score[quitter] = 0;
            }
            Account home = g.Users[0], winner = g.Winner;
            int[] credits = g.Users.Select(a => a.credits).ToArray(), points = g.Users.Select(a => a.points).ToArray();
            JToken stadium = Item("stadiums", home.id_stadium.ToString());
            int tickets = (int)(g.Assistance * (double)(stadium?[g.Type == "league" ? "ticket_league" : "ticket_cup"] ?? 0));
            if (tickets > 0) Book(home, ACT_TICKETS, tickets, "Tickets");
            if (g.Type == "league")
            {
                winner.points += WIN_POINTS;
                Book(winner, ACT_WINNINGS, WIN_PRIZE, "Match won");
                if (quitter >= 0) g.Users[quitter].points = Math.Max(0, g.Users[quitter].points - FORFEIT_POINTS);
            }
            g.Result = new Result
            {
                id = _state.Results.Select(r => r.id).DefaultIfEmpty(0).Max() + 1, id_season = _state.Season, id_user1 = home.id, id_user2 = g.Users[1].id,
                score1 = g.Score[0], score2 = g.Score[1], spectators = g.Assistance, type = g.Type, date = State.Now()
            };
            _state.Results.Add(g.Result);
            for (int i = 0; i < 2; i++)
            {
                Account me = g.Users[i], op = g.Users[1 - i];
                Push(g.Players[i], "GAME_END", g.Players[i].UserString(), Json(new
                {
                    score = g.Score[i], scoreOp = g.Score[1 - i], saves = g.Saves[i], savesOp = g.Saves[1 - i], me.credits, assistance = g.Assistance,
                    rounds = g.Shots, me.points, pointsDif = me.points - points[i], pointsOp = op.points, pointsDifOp = op.points - points[1 - i],
                    profit = me.credits - credits[i], status = quitter >= 0 ? "canceled" : "ended", id_winner = winner.id
                }));
            }
            g.OnEnd?.Invoke(g);
        }
    }
}
