/*
 * Drives the training feature end to end through a GameHarness. Each test logs in as alice, opens
 * the training screen from the Game menu and starts the Train scene. Shoot reads the question
 * shown on screen, matches it to the seed data to pick a right or wrong answer, then parses the
 * score line. Finish closes the session and confirms it, then waits for the summary popup. The
 * expected numbers rest on alice's stored totals of 40 shots and 30 goals.
 */
using System;
using System.IO;
using System.Linq;
using AldeTra;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The training jobs: the Home training screen (J43), shots (J55), finish and restart (J56).</summary>
    public class TrainingTests
    {
        /// <summary>
        /// Loaded once from data/seed.json next to the test assembly. Shoot matches the displayed
        /// text to exactly one entry with Single, so question texts in the seed must be unique.
        /// </summary>
        static readonly Question[] Seed = State.Load(Path.Combine(Path.GetDirectoryName(typeof(State).Assembly.Location), "data", "seed.json")).Questions.ToArray();
        static string Scene => SceneManager.GetActiveScene().name;
        static TrainView View => GameHarness.Find<TrainView>();
        /// <summary>
        /// Invokes the button's click handler directly instead of simulating input. It throws if
        /// the named child or its Button is missing.
        /// </summary>
        static void Click(Component under, string name) => under.transform.Find(name).GetComponent<Button>().onClick.Invoke();

        /// <summary>Logs in as alice and opens the training screen through the Game menu.</summary>
        static TrainingScreen OpenTraining(GameHarness game)
        {
            game.LoginAs("alice", "alice123");
            Click(GameHarness.Find<MainMenu>(), "GameButton");
            EngineLoop.Frame(0.1f);
            Click(GameHarness.Find<PlayMenu>(), "TrainingButton");
            var s = GameHarness.Find<TrainingScreen>();
            // The total-shots text ends with "40" only once alice's stats have arrived, so the
            // returned screen holds real data.
            game.RunUntil(() => s.totalShots.text.EndsWith("40"), "training stats");
            return s;
        }

        static void StartTraining(GameHarness game)
        {
            GameHarness.Find<TrainingScreen>().Train();
            // View is looked up again on every read, so the truthiness check covers frames before
            // the TrainView exists.
            game.RunUntil(() => Scene == "Train" && View && View.AttackSideChooser.activeInHierarchy, "Train scene");
        }

        /// <summary>Shoots at a "side,level" target, answers right or wrong and waits for the next round;
        /// returns the question asked, whether the result dot is a goal, and the score line (goals, sequence).</summary>
        static (Question q, bool goal, int goals, int seq) Shoot(GameHarness game, string target, bool right)
        {
            // The dot count taken before the shot lets the wait below detect the round's result as
            // one new dot.
            int dots = View.dots.values.Count;
            // The child name is the target without its comma, so "left,3" clicks "left3".
            Click(View.AttackSideChooser.transform, target.Replace(",", ""));
            var qv = View.QuestionsView;
            game.RunUntil(() => qv.answers.All(a => a.interactable), "answers");
            Question q = Seed.Single(x => x.question == qv.question.GetComponentInChildren<Text>().text);
            // Takes the first answer whose correctness equals right. For a wrong shot, that is any
            // answer other than the correct one.
            int index = Array.FindIndex(qv.answers, a => (a.GetComponentInChildren<Text>().text == q.answers[q.correct]) == right);
            qv.answers[index].onClick.Invoke();
            game.RunUntil(() => View.dots.values.Count != dots, "result");
            // Splitting "Goals: 1  Sequence: 1" on spaces and colons and keeping only the numbers
            // gives [1, 1].
            int[] score = View.Score.text.Split(' ', ':').Where(p => int.TryParse(p, out _)).Select(int.Parse).ToArray();
            // A last dot value of 2 is counted as a goal; any other value is a save or a miss.
            bool goal = View.dots.values.Last() == 2;
            // Waiting for the side chooser means the next Shoot call starts from a fresh round.
            game.RunUntil(() => View.AttackSideChooser.activeInHierarchy, "next round");
            return (q, goal, score[0], score[1]);
        }

        static void Finish(GameHarness game)
        {
            View.btnClose.GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame(0.1f);
            GameHarness.Find<PopUpOkCancel>().okButton.onClick.Invoke();
            // The total efficiency text is empty or "N/A" until the summary is filled in.
            game.RunUntil(() => View.trainEndPopup.totalEfficiencyText.text is not ("" or "N/A"), "summary");
        }

        [Fact]
        public void TrainingScreenShowsTotalsAndRankingsAndStartsTraining()
        {
            using var game = new GameHarness();
            var s = OpenTraining(game);
            Assert.Equal("Goals scored: 30", s.scoredGoals.text);
            var rows = s.GetComponentsInChildren<RankTrainingItem>().Select(r => r.club.text + " " + r.value.text);
            Assert.Equal(new[] { "Alice United 30", "Bob Rovers 12" }, rows);
            s.PrevRanking();
            Assert.Equal("75%", s.GetComponentInChildren<RankTrainingItem>().value.text);
            game.Open<PlayMenu>(ScreenTypes.Game);
            game.Open<TrainingScreen>(ScreenTypes.Training);
            Core.main.moss.UserGetAddons();
            // After reopening the screen, a fresh addons call must bring the ranking back to
            // alice's value of 30.
            game.RunUntil(() => s.GetComponentInChildren<RankTrainingItem>().value.text == "30", "a data update to refresh the screen shown again");
            StartTraining(game);
            Assert.Equal("Alice United", View.Team.text);
            Assert.Equal("Goals: 0  Sequence: 0", View.Score.text);
        }

        [Fact]
        public void AWrongAnswerMissesAndARightOneScoresOrIsSaved()
        {
            using var game = new GameHarness();
            OpenTraining(game);
            StartTraining(game);
            var wrong = Shoot(game, "left,3", false);
            Assert.Equal((false, 0, 0), (wrong.goal, wrong.goals, wrong.seq));
            var right = Shoot(game, "left,3", true);
            // A right answer can still be saved, so the score is either (1, 1) or (0, 0).
            Assert.Equal(right.goal ? (1, 1) : (0, 0), (right.goals, right.seq));
        }

        [Fact]
        public void FinishShowsTheSummaryRestartTrainsAgainAndExitShowsTheNewTotals()
        {
            using var game = new GameHarness();
            OpenTraining(game);
            StartTraining(game);
            var shot = Shoot(game, "center,1", true);
            Shoot(game, "center,2", false);
            Finish(game);
            var end = View.trainEndPopup;
            // Two rounds with 0 or 1 goal give an efficiency of goals × 50, for example 1 goal
            // gives "50.00%".
            Assert.Equal(("2", shot.goals + "", shot.goals * 50 + ".00%"), (end.roundText.text, end.goalsText.text, end.efficiencyText.text));
            // Adds this session to the stored totals: with one goal, 31 / 42 × 100 gives "73.81%".
            Assert.Equal(((30f + shot.goals) / 42 * 100).ToString("0.00") + "%", end.totalEfficiencyText.text);

            Click(end, "RestartButton");
            game.RunUntil(() => View && View.trainEndPopup != end && View.AttackSideChooser.activeInHierarchy, "new training");
            Assert.Equal("Goals: 0  Sequence: 0", View.Score.text);
            Shoot(game, "center,1", false);
            Finish(game);
            Click(View.trainEndPopup, "ExitButton");
            // Three shots across the two trainings raise the stored 40 to 43.
            game.RunUntil(() => Scene == "Home" && GameHarness.Find<TrainingScreen>() is { } s && s.totalShots.text.EndsWith("43"), "Home training screen");
            Assert.Equal(ScreenTypes.Training, GameHarness.Find<HomeController>().CurrentScreenType);
        }

        /// <summary>The sequence counts goals in a row, a save or a miss resets it; the summary gives
        /// this training's best run and the player's best ever.</summary>
        [Fact]
        public void SequenceCountsGoalsInARowAndTheBestIsKept()
        {
            using var game = new GameHarness();
            OpenTraining(game);
            StartTraining(game);
            int goals = 0, seq = 0, best = 0;
            foreach (bool right in new[] { true, true, true, false, true, true, true })
            {
                var s = Shoot(game, "center,1", right);
                Assert.True(right || !s.goal);
                // A goal raises both counts by one; a save or a miss keeps the goals and resets
                // the sequence to 0.
                Assert.Equal(s.goal ? (goals + 1, seq + 1) : (goals, 0), (s.goals, s.seq));
                (goals, seq, best) = (s.goals, s.seq, Math.Max(best, s.seq));
            }
            Finish(game);
            // The best ever can't fall below 6, so a run of 3 still shows "6" there.
            Assert.Equal((best + "", Math.Max(6, best) + ""), (View.trainEndPopup.bestSeqText.text, View.trainEndPopup.bestEverText.text));
        }
    }
}
