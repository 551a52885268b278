// Server stand-in (not the game's real server): training (MossActions TRAINING_REQUEST,
// TRAINING_ROUND, TRAINING_ROUND_RESULT, TRAINING_FINISH, TRAINING_STATS, TRAINING_STATS_USER).
// The player shoots at his own keeper, who dives at random and reads the shot more often the
// higher his level; finished trainings add to the player's totals, which the rankings read.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public partial class Account
    {
        public int training_scored, training_total, training_sequence;      // all-time goals, shots, best run of goals
    }

    partial class Server
    {
        const int RANK_ROWS = 10;

        class Training
        {
            public Asked Asked;
            public int Rounds, Goals, Saves, Sequence, Best;
            public readonly HashSet<int> Used = new HashSet<int>();
        }

        readonly Dictionary<Session, Training> _trainings = new Dictionary<Session, Training>();

        void AddTraining()
        {
            // A new training (a running one is booked first) in the "training" room: TRAINING_STARTED {id_keeper}.
            _handlers["TRAINING_REQUEST"] = (s, m) =>
            {
                if (s.Account == null) return;
                FinishTraining(s);
                _trainings[s] = new Training();
                MoveTo(s, "training");
                Push(s, "TRAINING_STARTED", s.UserString(), Json(new { s.Account.id_keeper }));
            };
            // MossGetQuestionData {level, lang}: TRAINING_ROUND {round, question, level, ans0..ans3}.
            _handlers["TRAINING_ROUND"] = (s, m) =>
            {
                Training t;
                if (!_trainings.TryGetValue(s, out t)) return;
                JObject vo = m.Vo();
                t.Asked = Ask(IntOf(vo, "level"), Str(vo, "lang"), t.Used);
                Push(s, "TRAINING_ROUND", s.UserString(), Json(QuestionVO(t.Asked, t.Rounds)));
            };
            _handlers["TRAINING_ROUND_RESULT"] = TrainingShot;
            // TrainingFinishData (the client's counts are not trusted): TRAINING_FINISH {rounds,
            // goals, saves, sequence (this training's best run), best_sequence (the player's best)}.
            _handlers["TRAINING_FINISH"] = (s, m) =>
            {
                if (s.Account == null) return;
                Training t = FinishTraining(s) ?? new Training();
                Push(s, "TRAINING_FINISH", s.UserString(), Json(new { rounds = t.Rounds, goals = t.Goals, saves = t.Saves, sequence = t.Best, best_sequence = s.Account.training_sequence }));
            };
            _handlers["API_TRAINING_STATS"] = OnUser((s, a, vo) => new
            {
                code = 0,
                data = new
                {
                    userStats = TrainingTotals(a), scoredR = TrainingRank(x => x.training_scored), sequenceR = TrainingRank(x => x.training_sequence),
                    efficiencyR = TrainingRank(x => (float)Math.Round((double)x.training_scored / x.training_total, 2))
                }
            });
            _handlers["API_TRAINING_STATS_USER"] = OnUser((s, a, vo) => new { code = 0, data = TrainingTotals(a) });
        }

        // MossRoundShootResultData {answer, side, round}: TRAINING_ROUND_RESULT {round, goal,
        // attack_side, defense_side, level, sequence (the running run of goals), goals, answer, correct}.
        void TrainingShot(Session s, Msg m)
        {
            Training t;
            if (!_trainings.TryGetValue(s, out t) || t.Asked == null) return;
            JObject vo = m.Vo();
            JToken keeper = Item("goalkeeper", s.Account.id_keeper.ToString());
            string attack = Side(Str(vo, "side"), t.Asked.Level);
            string defense = Rand.NextDouble() < 0.1 * ((int?)keeper?["id_level"] ?? 1) ? attack : Sides[Rand.Next(Sides.Length)];
            string goal = Shot(IntOf(vo, "answer") == t.Asked.Correct, attack, defense);
            t.Rounds++;
            t.Sequence = goal == "goal" ? t.Sequence + 1 : 0;
            t.Best = Math.Max(t.Best, t.Sequence);
            if (goal == "goal") t.Goals++;
            if (goal == "defense") t.Saves++;
            Push(s, "TRAINING_ROUND_RESULT", s.UserString(), Json(new
            {
                round = t.Rounds - 1, goal, attack_side = attack, defense_side = defense, level = t.Asked.Level, sequence = t.Sequence,
                goals = t.Goals, answer = IntOf(vo, "answer"), correct = t.Asked.Correct
            }));
            t.Asked = null;
        }

        // Ends the player's training, adding its shots, goals and best run to his totals; null if none ran.
        Training FinishTraining(Session s)
        {
            Training t;
            if (!_trainings.Remove(s, out t)) return null;
            Account a = s.Account;
            if (a != null)
            {
                a.training_total += t.Rounds;
                a.training_scored += t.Goals;
                a.training_sequence = Math.Max(a.training_sequence, t.Best);
            }
            return t;
        }

        static object TrainingTotals(Account a) { return new { a.training_scored, a.training_sequence, a.training_total }; }

        // RankTrainingStatsVO rows: the best ten clubs (not guests) that have trained, by one value.
        object TrainingRank(Func<Account, float> value)
        {
            return _state.Accounts.Where(a => a.guest_user == 0 && a.training_total > 0).OrderByDescending(value).ThenBy(a => a.club_name).Take(RANK_ROWS)
                .Select(a => new { id_user = a.id, a.club_name, code = _state.CountryCode(a.id_country), a.id_country, goals = value(a) });
        }
    }
}
