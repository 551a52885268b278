// Lobby and match jobs (J15, J44-J54): alice plays in the Lobby and Game scenes through their own
// controllers, the other player is a MossBot.
using System;
using System.Linq;
using System.Threading.Tasks;
using AldeTra;
using Newtonsoft.Json.Linq;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own harness. MatchClock's
    /// values are static and outlive the instance, which is why the constructor shortens the round
    /// pause and Dispose puts both clock values back.
    /// </summary>
    public class MatchTests : IDisposable
    {
        readonly GameHarness game = new GameHarness();

        /// <summary>
        /// A 0.2 s pause between rounds keeps full matches short.
        /// </summary>
        public MatchTests() { MatchClock.RoundPauseSeconds = 0.2; }

        public void Dispose()
        {
            // The harness goes first, then the clocks are reset; HandshakeSeconds is reset too
            // because HandshakeTimeoutAbortsTheMatch lowers it.
            game.Dispose();
            (MatchClock.HandshakeSeconds, MatchClock.RoundPauseSeconds) = (10, 3);
        }

        // ---- helpers ----

        static JObject Vo(string json) => JObject.Parse(json);

        /// <summary>A player free in the lobby.</summary>
        MossBot Bot(string user)
        {
            // The bot logs in as it is built, then enters the "championship" room and marks itself
            // available with "1".
            var bot = new MossBot(game.Port, user, user + "123");
            bot.Send("_joinRoom", "championship");
            bot.Send("_updateAvailability", "1");
            // Waiting for the server's echo means the bot is already listed by the time the caller
            // opens the lobby.
            bot.Expect("_updateAvailability");
            return bot;
        }

        LobbyController Lobby()
        {
            // A bot must exist first: the last wait only ends once the lobby lists at least one
            // player.
            game.LoginAs("alice", "alice123");
            GameHarness.Find<HomeController>().NavigateTo(ScreenTypes.QuickGame);
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "the Lobby");
            game.RunUntil(() => Rows(GameHarness.Find<LobbyController>()).Length > 0, "the room's players");
            return GameHarness.Find<LobbyController>();
        }

        /// <summary>
        /// Reads the shown title of each OpponentListItem under usersList, in hierarchy order;
        /// bob's row reads "Bob Rovers".
        /// </summary>
        static string[] Rows(LobbyController lobby) => lobby.usersList.GetComponentsInChildren<OpponentListItem>().Select(r => r.Title.text).ToArray();

        /// <summary>
        /// Null while no PopUpOk is shown, so comparing it with a text stays false until the popup
        /// appears.
        /// </summary>
        static string Popup() => HomeUi.Popup<PopUpOk>()?.messageHolder.text;

        /// <summary>
        /// Both checks are needed: the scene name changes before a GameView can be found, and a
        /// missing Unity object converts to false.
        /// </summary>
        void InGame() => game.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && GameHarness.Find<GameView>(), "Game scene");

        /// <summary>alice searches from the Lobby, bob's bot accepts: a league match, alice first.</summary>
        (MossBot bob, GameView view) LeagueMatch()
        {
            var bob = Bot("bob");
            var lobby = Lobby();
            // The league button sends bob a GAME_REQUEST of type "league". Accepting with
            // id_opponent "1" names alice, whose account id is 1.
            lobby.OnLeagueGameButtonClick();
            Assert.Equal("league", (string)Vo(bob.Expect("GAME_REQUEST"))["type"]);
            bob.Send("GAME_REQUEST_ACCEPTED", "{\"id_opponent\":\"1\"}");
            bob.Expect("GAME_START");
            // bob declares himself ready; without this the handshake runs out, as
            // HandshakeTimeoutAbortsTheMatch shows.
            bob.Send("GAME_PLAYER_READY");
            InGame();
            return (bob, GameHarness.Find<GameView>());
        }

        /// <summary>
        /// Finds the question in the server state by its text, takes its correct answer string, and
        /// returns that string's position among the shown answers. Example: answers
        /// ["A","B","C","D"] with correct 2 give "C"; shown as ["C","A","D","B"], the result is 0.
        /// First throws when no stored question has that text.
        /// </summary>
        int RightIndex(string question, string[] answers) =>
            Array.IndexOf(answers, game.State().Questions.Where(q => q.question == question).Select(q => q.answers[q.correct]).First());

        /// <summary>
        /// The text lookup includes inactive children, so after a joker hides buttons the texts
        /// still line up with the indices of the answers array.
        /// </summary>
        int RightIndex(QuestionView q) => RightIndex(q.question.GetComponentInChildren<Text>().text, q.answers.Select(b => b.GetComponentInChildren<Text>(true).text).ToArray());

        /// <summary>
        /// False when no answer button is active; otherwise every active button must be
        /// interactable.
        /// </summary>
        static bool AnswersOpen(GameView view) => view.QuestionsView.answers.Where(b => b.isActiveAndEnabled) is var open && open.Any() && open.All(b => b.interactable);

        /// <summary>Runs frames in which alice shoots at target with the right answer and dives to
        /// dive, until the condition holds.</summary>
        void Play(GameView view, Func<bool> until, string target = "left,5", string dive = "Right")
        {
            game.RunUntil(() =>
            {
                // One action per frame, in this order: the until check, then attack side, answer,
                // defense side; a frame with nothing to do just passes.
                if (until()) return true;
                // target is the value passed to GetNewQuestion, "left,5" by default.
                if (view.AttackSideChooser.activeSelf) view.GetNewQuestion(target);
                else if (AnswersOpen(view)) view.QuestionsView.OnClick(RightIndex(view.QuestionsView));
                else if (view.DefenseSideChooser.activeSelf) view.ChoseDefense(dive);
                return false;
            }, "the match", 60);
        }

        /// <summary>The bot plays its rounds: it misses its shots (no answer) and dives to dive.</summary>
        static Task BotPlays(MossBot bot, int rounds, string dive = "right") => Task.Run(() =>
        {
            // Each loop consumes one ROUND_START, so rounds counts the bot's defense rounds and
            // attack rounds alike.
            for (int i = 0; i < rounds; i++)
            {
                var start = Vo(bot.Expect("ROUND_START"));
                // On defense the bot only sends its dive side for the round number it was given.
                if ((string)start["turn"] == "defense") { bot.Send("ROUND_SIDE_RESULT", "{\"round\":" + start["round"] + ",\"side\":\"" + dive + "\"}"); continue; }
                // On attack it asks for a level 3 question and waits for it before answering.
                bot.Send("ROUND_GET_QUESTION", "{\"level\":3}");
                bot.Expect("ROUND_GET_QUESTION");
                // Answer -1 is never a right index, so every bot shot misses.
                bot.Send("ROUND_SHOOT_RESULT", "{\"round\":" + start["round"] + ",\"answer\":-1,\"side\":\"left\"}");
            }
        });

        // ---- jobs ----

        [Fact]
        public void LobbyShowsWhoIsOnlineAndGoesBackHome()
        {
            using var bob = Bot("bob");
            var lobby = Lobby();
            // bob's row shows his club's name.
            game.RunUntil(() => Rows(lobby).SequenceEqual(new[] { "Bob Rovers" }), "bob in the list");
            using (var carol = Bot("carol"))
            {
                game.RunUntil(() => Rows(lobby).Length == 2, "carol joins");
                // Moving carol to the "main" room takes her off the championship list without
                // closing her connection.
                carol.Send("_joinRoom", "main");
                game.RunUntil(() => Rows(lobby).Length == 1, "carol leaves");
            }
            // Closing the Lobby goes back to Home.
            lobby.OnCloseClick();
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Home", "Home");
        }

        [Fact]
        public void QuickGameSearchesAndTellsWhenNoOneIsFree()
        {
            game.LoginAs("alice", "alice123");
            // With no bot in the room, the search finds no one.
            GameHarness.Find<HomeController>().GoToQuickGame();
            game.RunUntil(() => Popup() == "No opponent was found.", "the no-one notice");
            game.Ok();
        }

        [Theory]
        [InlineData("GAME_REQUEST_REJECTED", "Your opponent canceled the game.")]
        [InlineData("GAME_REQUEST_ACCEPTED", null)]
        [InlineData("cancel", null)]
        public void ChallengeAPlayerToADuel(string answer, string notice)
        {
            using var bob = Bot("bob");
            var lobby = Lobby();
            // Pressing bob's row opens his profile popup, whose challenge button sends a "duel"
            // request.
            game.Press(lobby.usersList.GetComponentInChildren<OpponentListItem>().GetComponent<Button>());
            game.Press(HomeUi.Popup<PlayerProfilePopup>().challengeButton);
            Assert.Equal("duel", (string)Vo(bob.Expect("GAME_REQUEST"))["type"]);
            if (answer == "cancel")
            {
                // In the cancel case alice confirms the waiting popup, which withdraws the
                // request.
                game.Ok();
                bob.Expect("GAME_REQUEST_CANCELED");
                return;
            }
            // The InlineData answer is sent as the bot's command.
            bob.Send(answer, "{\"id_opponent\":\"1\"}");
            // A rejection shows its notice; an acceptance leads straight to the Game scene.
            if (notice != null) game.RunUntil(() => Popup() == notice, notice);
            else InGame();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnswerAnInvitation(bool accept)
        {
            using var bob = Bot("bob");
            Lobby();
            // An invitation from bob of type "duel" is shown as a friendly game.
            bob.Send("GAME_REQUEST", "{\"id\":\"1\",\"type\":\"duel\"}");
            game.RunUntil(() => Popup() == "Bob Rovers invites you: Friendly game.", "the invitation");
            var popup = HomeUi.Popup<PopUpOkCancel>();
            game.Press(accept ? popup.okButton : popup.cancelButton);
            // Declining reports a rejection to bob; accepting starts the game.
            if (!accept) { bob.Expect("GAME_REQUEST_REJECTED"); return; }
            bob.Expect("GAME_START");
            InGame();
            // team1 shows the opponent's club.
            Assert.Equal("Bob Rovers", GameHarness.Find<GameView>().team1.text);
        }

        [Fact]
        public void PlayAMatchToItsResult()
        {
            var (bob, view) = LeagueMatch();
            // The bot from the tuple cannot be declared with using directly, so the discard holds
            // it for disposal.
            using var _ = bob;
            // Ten rounds: the bot defends five and misses five shots, while Play answers alice's
            // shots correctly on the main thread.
            var bot = BotPlays(bob, 10);
            Play(view, () => view.gameEndPopup.IsShown);
            // The task must finish, which means the bot has taken every round.
            Assert.True(bot.Wait(5000));
            // alice scores all five of her shots, and bob's misses leave him at 0.
            Assert.Equal("5 : 0", view.Score.text);
            Assert.DoesNotContain(UnityEngine.Analytics.Analytics.RecordedEvents, e => e.Key == AnalyticsErrors.GAME_HANDSHAKE_FAIL);
            var end = Vo(bob.Expect("GAME_END"));
            // GAME_END goes to bob with his own score first: 0 for him, 5 for alice.
            Assert.Equal((0, 5, "ended"), ((int)end["score"], (int)end["scoreOp"], (string)end["status"]));
            var alice = game.State().Accounts.First(u => u.id == 1);
            // The client's credits are awaited until they match the account the server booked.
            game.RunUntil(() => Core.main.player.Credits == alice.credits, "the credits");
            Assert.True(alice.credits > 25000);
            game.Press(view.gameEndPopup.questionButton);
            // One listed question per alice shot, so five.
            Assert.Equal(5, view.gameEndPopup.questionsList.GetComponentsInChildren<QuestionListItem>().Length);
            view.gameEndPopup.ExitGame();
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "back in the Lobby");
        }

        // One joker or replacement a match: it spends the add-on, the joker hides two wrong
        // answers, the replacement brings another question; both buttons are off afterwards and
        // the next shot shows its question whole.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UseAJokerOrAReplacement(bool joker)
        {
            var (bob, view) = LeagueMatch();
            using var _ = bob;
            // alice starts on attack, so her shot is taken by hand in order to use an add-on on
            // its question.
            view.GetNewQuestion("left,5");
            game.RunUntil(() => AnswersOpen(view), "the answers");
            // Kept to tell the replacement question apart from this one.
            string question = view.QuestionsView.question.GetComponentInChildren<Text>().text;
            game.Press(joker ? view.addonButton : view.changeQuestionButton);
            if (joker)
            {
                // The joker hides two wrong answers and leaves two active buttons, the right one
                // among them.
                game.RunUntil(() => view.QuestionsView.answers.Count(b => b.gameObject.activeSelf) == 2, "two answers left");
                Assert.True(view.QuestionsView.answers[RightIndex(view.QuestionsView)].gameObject.activeSelf);
            }
            else game.RunUntil(() => view.QuestionsView.question.GetComponentInChildren<Text>().text != question, "another question");
            // One add-on per match: both buttons end up disabled, whichever was used.
            Assert.False(view.addonButton.interactable || view.changeQuestionButton.interactable);
            // Add-on 4 is the joker and 5 the replacement; the quantity left after use is 1 for
            // the joker and 0 for the replacement.
            Assert.Equal(joker ? 1 : 0, game.State().Accounts.First(u => u.id == 1).addons.First(o => o.id == (joker ? 4 : 5)).quantity);
            Assert.Equal(joker ? 4 : 5, (int)Vo(bob.Expect("use_addon"))["id_addon_type"]);
            // bob's dive closes round 0 by hand, since BotPlays is not running yet.
            bob.Send("ROUND_SIDE_RESULT", "{\"round\":0,\"side\":\"right\"}");
            // Not awaited: the bot plays the next two rounds in the background while Play drives
            // alice.
            BotPlays(bob, 2);
            string shot = view.QuestionsView.question.GetComponentInChildren<Text>().text;
            // Plays on until a different, non-empty question is open, which is the next shot.
            Play(view, () => AnswersOpen(view) && view.QuestionsView.question.GetComponentInChildren<Text>().text is var t && t != shot && t != "");
            // The new shot shows all four answers, and the joker stays unavailable.
            Assert.Equal(4, view.QuestionsView.answers.Count(b => b.gameObject.activeSelf));
            Assert.False(view.addonButton.interactable);
        }

        [Fact]
        public void ChatDuringAMatch()
        {
            var (bob, view) = LeagueMatch();
            using var _ = bob;
            var box = view.preDefChatHome.GetComponent<PredefinedChatBox>();
            var chats = Core.main.gameData.chats;
            // Button 1 sends the id of chats[1], not its text.
            game.Press(box.chatButtons[1].GetComponent<Button>());
            Assert.Equal(chats[1].id, (string)Vo(bob.Expect("GAME_CHAT"))["chat"]);
            // bob sends only an id; the balloon must show the text that belongs to chats[2].
            bob.Send("GAME_CHAT", "{\"chat\":\"" + chats[2].id + "\"}");
            var opponent = box.chatBallonOpo.GetComponent<ChatBalloon>().chatText;
            game.RunUntil(() => opponent.text == chats[2].text, "bob's message");
        }

        // A forfeit ends the match for both: the quitter goes back to the Lobby, the other wins 3-0.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ForfeitAMatch(bool aliceQuits)
        {
            var (bob, view) = LeagueMatch();
            using var _ = bob;
            if (aliceQuits)
            {
                // Cancelling asks for a confirmation, which Ok gives.
                view.CancelGame();
                game.Ok();
            }
            else bob.Send("GAME_CANCELLED");
            var end = Vo(bob.Expect("GAME_END"));
            // Scores come from bob's side: whoever quits gets 0 and the other gets 3.
            Assert.Equal((aliceQuits ? 3 : 0, aliceQuits ? 0 : 3, "canceled"), ((int)end["score"], (int)end["scoreOp"], (string)end["status"]));
            if (!aliceQuits)
            {
                // Only the player left behind sees the cancelled notice.
                game.RunUntil(() => Popup() == MultiLangText.Translate("game_canceled_text"), "the cancelled notice");
                game.Ok();
            }
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "back in the Lobby");
            // Winner holds the account id: 2 is bob and 1 is alice.
            Assert.Equal(aliceQuits ? 2 : 1, game.State().Results.Last().Winner);
        }

        // ---- rules ----

        // A player who never gets ready aborts the match for both; nothing is booked.
        [Fact]
        public void HandshakeTimeoutAbortsTheMatch()
        {
            // Set before the bot is made; Dispose puts it back to 10.
            MatchClock.HandshakeSeconds = 0.5;
            using var bob = Bot("bob");
            // Counted beforehand, so the last assertion proves that no result was booked.
            int results = game.State().Results.Count;
            Lobby().OnLeagueGameButtonClick();
            bob.Expect("GAME_REQUEST");
            // bob accepts but never sends GAME_PLAYER_READY, so the handshake times out.
            bob.Send("GAME_REQUEST_ACCEPTED", "{\"id_opponent\":\"1\"}");
            bob.Expect("GAME_HANDSHAKE_TIMEOUT");
            game.RunUntil(() => Popup() == MultiLangText.Translate("game_aborted_text"), "the aborted notice");
            // Exactly one handshake-failure event is recorded.
            Assert.Single(UnityEngine.Analytics.Analytics.RecordedEvents, e => e.Key == AnalyticsErrors.GAME_HANDSHAKE_FAIL);
            game.Ok();
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "back in the Lobby");
            Assert.Equal(results, game.State().Results.Count);
        }
    }
}
