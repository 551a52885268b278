// Tournament jobs (J32-J35 on the Home screen, J57-J61 live) through the screens' own buttons and
// methods; the other players are MossBots. Server clocks are real time, the harness's game time
// runs faster, so the live tests shorten the tournament pauses.
using System;
using System.Globalization;
using System.Linq;
using AldeTra;
using ServerStandIn;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A new instance is built per test, and TourClock is static. The constructor therefore
    /// shortens the accept wait and the pause between rounds, and Dispose restores 30 and 8
    /// together with the culture that CreatesATournamentWithDateHourAndPassword changes.
    /// </summary>
    public class TourTests : IDisposable
    {
        /// <summary>
        /// Captured at construction, before any test changes it.
        /// </summary>
        readonly CultureInfo _culture = CultureInfo.CurrentCulture;

        public TourTests() { TourClock.AcceptSeconds = 10; TourClock.PauseSeconds = 1; }

        public void Dispose() { TourClock.AcceptSeconds = 30; TourClock.PauseSeconds = 8; CultureInfo.CurrentCulture = _culture; }

        static string Scene => SceneManager.GetActiveScene().name;

        static TournamentsScreen Open(GameHarness game)
        {
            // Waits for at least one row before returning.
            var s = game.Open<TournamentsScreen>(ScreenTypes.Tournament);
            game.RunUntil(() => s.tournamentList.items.Count > 0, "the tournaments");
            return s;
        }

        /// <summary>The past tournaments, with the named one selected.</summary>
        static TournamentsScreen OpenPast(GameHarness game, string name)
        {
            var s = Open(game);
            game.Press(s.SeeTournamentButton);
            // The list has switched once its first row is a past-tournament row.
            game.RunUntil(() => s.tournamentList.items.FirstOrDefault() is TournamentPastListItem, "the past tournaments");
            game.Press(s.tournamentList.items.Single(r => r.name == name).StripeButton);
            return s;
        }

        /// <summary>
        /// Single throws when no row, or more than one row, has that name.
        /// </summary>
        static TournamentListItem Row(TournamentsScreen s, string name) =>
            s.tournamentList.items.Cast<TournamentListItem>().Single(r => r.TournamentName.text == name);

        [Fact]
        public void ListsCurrentAndPastTournamentsWithTheServerClock()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var s = Open(game);
            var rows = s.tournamentList.items.Cast<TournamentListItem>().ToArray();
            // Without a picked row, OpenJoinPanel opens neither the join panel nor the password
            // panel.
            s.OpenJoinPanel();      // Details with no row picked: nothing opens
            Assert.False(s.joinPanel.gameObject.activeSelf || s.tourLoginPanel.gameObject.activeSelf);
            // Rows come in server order, with their entrance fees.
            Assert.Equal(new[] { ("Winter Cup", "200"), ("Friends Trophy", "50") }, rows.Select(r => (r.TournamentName.text, r.Entrance.text)));
            game.RunUntil(() => s.Clock.text != "", "the clock");
            // The clock shows hours, minutes and seconds.
            Assert.Matches(@"^\d\d:\d\d:\d\d$", s.Clock.text);
            game.Press(s.SeeTournamentButton);
            game.RunUntil(() => s.tournamentList.items.FirstOrDefault() is TournamentPastListItem, "the past tournaments");
            var past = s.tournamentList.items.Cast<TournamentPastListItem>().ToArray();
            Assert.Equal(new[] { ("Summer Shield", "Alice United", "300"), ("Autumn Cup", "Bob Rovers", "240") },
                past.Select(r => (r.TournamentName.text, r.Winner.text, r.Prize.text)));

            // Once the screen is left, a disqualification notice does not touch its list.
            GameHarness.Find<HomeController>().BackHome();
            // bob relays a TOUR_DISQUALIFIED notice through _invoke; the "1" argument is alice's
            // account id.
            using var bob = new MossBot(game.Port, "bob", "bob123");
            bob.Send("_invoke", "1", "", "TOUR_DISQUALIFIED", "{\"id_tour\":" + Core.main.tourModel.id_tour + ",\"name\":\"Cup\"}");
            game.RunUntil(() => HomeUi.Popup<PopUpOk>() != null, "the disqualification");
            // Half a second more gives a late handler time to act on the list.
            game.Wait(0.5);
            // The past row still exists, since a destroyed Unity object converts to false.
            Assert.True(past[0]);
        }

        [Fact]
        public void StandingsShowThePlacesAndPrizes()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var s = OpenPast(game, "Autumn Cup");
            game.Press(s.SeeButton);
            game.RunUntil(() => s.detailsPanel.gameObject.activeSelf, "the standings");
            var d = s.detailsPanel;
            // Four placed players, then a spare row left blank.
            Assert.Equal(new[] { ("1", "Bob", "240"), ("2", "Alice", "120"), ("3", "Dave", "40"), ("4", "Carol", "0"), ("", "", "") },
                d.UserDetail.Take(5).Select(u => (u.TopPosition.text, u.Team.text, u.Prize.text)));
        }

        // A past tournament's details show its players, without Join and without an exception.
        [Fact]
        public void PastTournamentDetailsShowThePlayers()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var s = OpenPast(game, "Autumn Cup");
            string errors = "";
            // Collects the text of every exception logged while the panel opens; the handler is
            // removed again before asserting.
            UnityEngine.Application.LogCallback logged = (c, st, t) => errors += t == UnityEngine.LogType.Exception ? c : "";
            UnityEngine.Application.logMessageReceived += logged;
            s.OpenJoinPanel();
            game.RunUntil(() => s.joinPanel.RegisteredPlayersList.items.Count == 4, "the players");
            UnityEngine.Application.logMessageReceived -= logged;
            // No exception text, and no Join button for a finished tournament.
            Assert.Equal(("", false), (errors, s.joinPanel.JoinButton.gameObject.activeSelf));
        }

        // carol joins the password tournament: a wrong password is refused, the right one shows the
        // players and the split of the fees; joining takes the fee and the list comes again with her
        // mark, leaving gives the fee back.
        [Fact]
        public void JoinsAPasswordTournamentAndLeavesIt()
        {
            using var game = new GameHarness();
            game.LoginAs("carol", "carol123");
            // The wrong password brings a popup and leaves the join panel closed.
            var s = OpenJoin(game, "nope");
            Assert.Equal("Wrong password.", HomeUi.Popup<PopUpOk>().messageHolder.text);
            Assert.False(s.joinPanel.gameObject.activeSelf);
            game.Ok();
            s = OpenJoin(game, "secret");
            var j = s.joinPanel;
            Assert.Equal(new[] { "Bob Rovers" }, j.RegisteredPlayersList.items.Cast<RegisteredTeamListItem>().Select(r => r.TeamName.text));
            // With bob's 50 fee alone, first place pays 30, which is 60 percent of 50, the split
            // the bracket test checks.
            Assert.Equal(("30", "JOIN"), (j.PrizeMoney1.text, j.JoinButton.GetComponentInChildren<UnityEngine.UI.Text>().text));
            game.Press(j.JoinButton);
            // Joining takes the 50 fee: 2000 becomes 1950.
            game.RunUntil(() => Core.main.player.Credits == 1950, "the fee taken");
            // The list loads again with Create enabled.
            game.RunUntil(() => s.tournamentList.items.Count > 0 && s.CreateButton.interactable, "the list again");
            // Full alpha on the icon marks a tournament she is in.
            Assert.Equal(1f, Row(s, "Friends Trophy").Icon.color.a);
            Tour tour = game.State().Tours.Single(t => t.name == "Friends Trophy");
            // The server's tournament now holds bob (2) and carol (3); the same Tour object is
            // read again after she leaves.
            Assert.Equal(new[] { 2, 3 }, tour.players);

            GameHarness.Find<HomeController>().BackHome();
            s = OpenJoin(game, "secret");
            Assert.Equal("LEAVE", s.joinPanel.JoinButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
            game.Press(s.joinPanel.JoinButton);
            // Leaving asks for a confirmation.
            game.Ok();
            // The fee comes back: 1950 becomes 2000.
            game.RunUntil(() => Core.main.player.Credits == 2000, "the fee back");
            Assert.Equal(new[] { 2 }, tour.players);
        }

        static TournamentsScreen OpenJoin(GameHarness game, string password)
        {
            var s = Open(game);
            game.Press(Row(s, "Friends Trophy").StripeButton);
            s.OpenJoinPanel();
            // A password tournament asks for its password first.
            Assert.True(s.tourLoginPanel.gameObject.activeSelf);
            s.tourLoginPanel.password.text = password;
            s.OnTourLoginPanelOkClick_handler();
            // Waits for whichever answer comes: the details with a Join button, or a refusal
            // popup.
            game.RunUntil(() => s.joinPanel.JoinButton.gameObject.activeInHierarchy || HomeUi.Popup<PopUpOk>() != null, "the details");
            return s;
        }

        // The fee: the client asks for more credits before sending; the server refuses a join the
        // credits do not cover (carol's were spent meanwhile on another device).
        [Theory]
        [InlineData(2500, false)]
        [InlineData(1500, true)]
        public void JoiningNeedsTheFee(int fee, bool spentElsewhere)
        {
            using var game = new GameHarness();
            // Added to the server state before login so that the list shows it.
            game.State().Tours.Add(new Tour { id_tournament = 9, name = "Rich Cup", gameStart = "2030-03-01 20:00:00", buyIn = fee });
            game.LoginAs("carol", "carol123");
            var s = Open(game);
            game.Press(Row(s, "Rich Cup").StripeButton);
            s.OpenJoinPanel();
            game.RunUntil(() => s.joinPanel.JoinButton.isActiveAndEnabled, "the details");
            // Lowered on the server only, after the client has read carol's credits.
            if (spentElsewhere) game.State().Find("carol").credits = 1000;
            game.Press(s.joinPanel.JoinButton);
            // A fee of 2500 is over carol's 2000, so the client shows CreditsPanel itself. With
            // 1500 it sends the join and the server refuses it with a popup.
            game.RunUntil(() => s.joinPanel.CreditsPanel.gameObject.activeSelf || HomeUi.Popup<PopUpOk>() != null, "the answer");
            Assert.Equal(!spentElsewhere, s.joinPanel.CreditsPanel.gameObject.activeSelf);
            Assert.Equal(spentElsewhere, HomeUi.Popup<PopUpOk>() != null);
            // Neither case adds carol to the tournament.
            Assert.Empty(game.State().Tours.Single(t => t.id_tournament == 9).players);
        }

        // Also on a device whose culture prints dates that it cannot read back (dz-BT).
        [Theory]
        [InlineData("")]
        [InlineData("dz-BT")]
        public void CreatesATournamentWithDateHourAndPassword(string culture)
        {
            using var game = new GameHarness();
            // "" is the invariant culture.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            game.LoginAs("alice", "alice123");
            var s = Open(game);
            game.Press(s.CreateButton);
            var c = s.createPanel;
            c.tournamentName.text = "Test Cup";
            c.tournamentBuyIn.text = "300";
            DateTime day = DateTime.Today.AddDays(1);
            int picks = 0;
            // Opening, closing and reopening checks that a panel opens again; the handlers are
            // added after the first close, so only the final define buttons are counted.
            c.OpenDatePanel();
            c.CloseDatePanel();
            c.OpenDatePanel();
            c.DatePanel.DateDefinedEvent += (d, m, y) => picks++;
            // Indices are zero-based: day and month minus one, and the year as its offset from
            // this year.
            c.DatePanel.DayInput.GotoIndex(day.Day - 1);
            c.DatePanel.MonthInput.GotoIndex(day.Month - 1);
            c.DatePanel.YearInput.GotoIndex(day.Year - DateTime.Now.Year);
            game.Press(c.DatePanel.DefineButton);
            c.OpenHourPanel();
            c.CloseHourPanel();
            c.OpenHourPanel();
            c.HourPanel.HourDefinedEvent += (h, m) => picks++;
            // Index 18 is 18 h and minute index 6 is 30 min, as the 18.5 h in the assertion shows.
            c.HourPanel.HourInput.GotoIndex(18);
            c.HourPanel.MinuteInput.GotoIndex(6);
            game.Press(c.HourPanel.DefineButton);
            Assert.Equal(2, picks);
            c.inputPass.text = c.inputPassConfirm.text = "pw";
            game.Wait(0.2);
            // An oversized buy-in disables Create; each Wait lets the form react to the change.
            c.tournamentBuyIn.text = "9999999999";
            game.Wait(0.2);
            Assert.False(c.CreateButton.interactable);
            c.tournamentBuyIn.text = "300";
            game.Press(c.CreateButton);
            game.RunUntil(() => !c.gameObject.activeSelf, "the tournament created");
            Tour t = game.State().Tours.Single(x => x.name == "Test Cup");
            // The stored values are the buy-in, alice as the only player, the password's MD5, and
            // the start in UTC as "yyyy-MM-dd HH:mm:ss", whatever the culture.
            Assert.Equal((300, 1, State.Md5("pw"), day.AddHours(18.5).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss")),
                (t.buyIn, t.players.Single(), t.password, t.gameStart));
            // Creating takes the 300 buy-in: 25000 becomes 24700.
            Assert.Equal(24700, Core.main.player.Credits);
        }

        // ---- the live tournament: alice on the client, bob (who creates it) a bot ----------------

        static int StartTour(GameHarness game, MossBot bob, bool accept = true, MossBot third = null)
        {
            // The start is set 5 s ahead in Unix seconds, with a buy-in of 100 and maxPlayers 0.
            long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5;
            bob.Send("API_ADD_TOURNAMENT", "{\"name\":\"Live Cup\",\"date\":" + start + ",\"buyin\":100,\"maxPlayers\":0}");
            bob.Expect("API_ADD_TOURNAMENT");
            // The new tournament has the highest id.
            int id = game.State().Tours.Max(t => t.id_tournament);
            Core.main.API.tournament.JoinTournament(id);
            // alice joins through the API rather than the screen; 25000 − 100 = 24900 shows the
            // fee was taken.
            game.RunUntil(() => Core.main.player.Credits == 24900, "alice signed up");
            // third, when given, joins before the start.
            third?.Send("API_TOURNAMENT_ADD_PLAYER", "{\"id_tour\":" + id + "}");
            third?.Expect("API_TOURNAMENT_ADD_PLAYER");
            // Waits for the starting notice; when accept is false it stays open and unanswered.
            game.RunUntil(() => HomeUi.Popup<PopUpOkCancel>() != null, "the starting notice", 10);
            if (accept)
            {
                game.Ok();
                game.RunUntil(() => Scene == "TourLobby", "the tour lobby");
            }
            return id;
        }

        static void Answer(MossBot bob, int id, bool accept)
        {
            // Accepting sets the bot's status to tour_ followed by the id and asks for the table,
            // as the client does in the lobby; declining quits.
            bob.Expect("TOUR_STARTING");
            if (accept) bob.Send("_updateStatus", "tour_" + id);
            if (accept) bob.Send("TOUR_TABLE", "{\"id_tour\":" + id + "}");       // in the lobby, as the client asks
            else bob.Send("TOUR_QUIT", "{\"id_tour\":" + id + "}");
        }

        [Fact]
        public void LiveTournamentIsPlayedWithChatToThePrize()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            int id = StartTour(game, bob);
            Answer(bob, id, true);
            game.RunUntil(() => Scene == "Game" && GameHarness.Find<GameController>() != null, "the tour match");
            // bob forfeits the final, and the fresh table lets the tournament go on.
            bob.Send("GAME_CANCELLED", "");
            bob.Send("TOUR_TABLE", "{\"id_tour\":" + id + "}");
            game.RunUntil(() => HomeUi.Popup<PopUpOk>() != null, "the forfeit notice");
            game.Ok();
            game.RunUntil(() => Scene == "TourLobby", "back in the lobby");
            var lobby = GameHarness.Find<TourLobbyController>();
            game.RunUntil(() => lobby.tourEndPopup.gameObject.activeSelf && lobby.bar.BarText.text == "Tournament finished", "the prize and the end");
            // Two fees of 100 make 200. First place pays 60 percent, which is 120, taking alice
            // from 24900 to 25020.
            Assert.Equal(("1st place", "120", 25020), (lobby.tourEndPopup.posText.text, lobby.tourEndPopup.prizeText.text, game.State().Find("alice").credits));
            var final = UnityEngine.Object.FindObjectsOfType<TourGameView>().Single();
            // The finished game shows bob 0 and alice 3 after the forfeit.
            Assert.Equal(("Bob Rovers", "0", "Alice United", "3"), (final.club1.text, final.score1.text, final.club2.text, final.score2.text));

            bob.Send("TOUR_CHAT", "{\"chat\":\"well played\",\"id_tour\":" + id + "}");
            game.RunUntil(() => lobby.chatBox.history.text.Contains("<Bob Rovers> well played"), "bob's line");
            lobby.chatBox.input.text = "thanks";
            game.Press(lobby.chatBox.sendBut);
            // bob receives his own chat back first, then alice's; both messages are joined so
            // either order matches.
            Assert.Contains("\"chat\":\"thanks\"", bob.Expect("TOUR_CHAT") + bob.Expect("TOUR_CHAT"));     // his own line first
        }

        // Three players: carol gets a bye in round 0, then meets alice, who beat bob; the bracket
        // shows both rounds and the places pay 60/30/10 of the fees.
        [Fact]
        public void BracketWithAByeRunsTwoRounds()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            using var carol = new MossBot(game.Port, "carol", "carol123");
            // carol joins as the third player.
            int id = StartTour(game, bob, true, carol);
            Answer(bob, id, true);
            Answer(carol, id, true);
            // bob forfeits round 0 and carol forfeits the final.
            foreach (MossBot loser in new[] { bob, carol })
            {
                game.RunUntil(() => Scene == "Game" && GameHarness.Find<GameController>() != null, "alice's match");
                loser.Send("GAME_CANCELLED", "");
                loser.Send("TOUR_TABLE", "{\"id_tour\":" + id + "}");
                game.RunUntil(() => HomeUi.Popup<PopUpOk>() != null, "the forfeit notice");
                game.Ok();
                game.RunUntil(() => Scene == "TourLobby", "back in the lobby");
            }
            var lobby = GameHarness.Find<TourLobbyController>();
            game.RunUntil(() => lobby.tourEndPopup.gameObject.activeSelf, "the prize");
            var games = UnityEngine.Object.FindObjectsOfType<TourGameView>().Select(g => g.club1.text + " " + g.score1.text + "-" + g.score2.text + " " + g.club2.text);
            // Sorted, since the game views are found in no fixed order.
            Assert.Equal(new[] { "Alice United 3-0 Carol Athletic", "Bob Rovers 0-3 Alice United", "Carol Athletic 3-0 BYE" }, games.OrderBy(x => x));
            // Three fees of 100 make 300. Shares of 60, 30 and 10 percent give 180 to alice (1),
            // 90 to carol (3) and 30 to bob (2).
            Assert.Equal(new[] { (1, 180), (3, 90), (2, 30) }, game.State().Tours.Single(t => t.id_tournament == id).placings.Select(p => (p.id_user, p.prizemoney)));
        }

        [Fact]
        public void DeclinedTournamentDoesNotHappenAndRefunds()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            StartTour(game, bob);
            // bob quits instead of accepting, so the tournament is off.
            Answer(bob, game.State().Tours.Max(t => t.id_tournament), false);
            game.RunUntil(() => HomeUi.Popup<PopUpOk>()?.messageHolder.text.Contains("Live Cup") == true, "the notice");
            Assert.Contains("will not take place", HomeUi.Popup<PopUpOk>().messageHolder.text);
            game.Ok();
            game.RunUntil(() => Scene == "Home", "back home");
            // Both fees have been refunded.
            Assert.Equal((25000, 8000), (game.State().Find("alice").credits, game.State().Find("bob").credits));
        }

        [Fact]
        public void PlayerWhoDoesNotAnswerIsDisqualified()
        {
            // Set before the harness is built: one second to accept.
            TourClock.AcceptSeconds = 1;
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            // alice leaves the starting notice unanswered.
            StartTour(game, bob, accept: false);
            Answer(bob, game.State().Tours.Max(t => t.id_tournament), true);
            game.RunUntil(() => HomeUi.Popup<PopUpOk>()?.messageHolder.text.Contains("disqualified") == true, "the disqualification");
            // Only bob is left, so his tournament does not happen.
            Assert.Contains("Live Cup", bob.Expect("TOUR_NOT_HAPPENING"));
        }

        // alice quits from the lobby after the start, before the first round: she goes home with no
        // status, bob goes through on a bye and wins.
        [Fact]
        public void QuittingFromTheLobbyLeavesTheTournament()
        {
            // Three seconds before the first round leave time to quit from the lobby.
            TourClock.PauseSeconds = 3;
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            int id = StartTour(game, bob);
            Answer(bob, id, true);
            // TOUR_START means the tournament is already running when alice quits.
            bob.Expect("TOUR_START");
            GameHarness.Find<TourLobbyController>().ExitTourClick();
            game.Ok();
            game.RunUntil(() => Scene == "Home", "back home");
            // With alice gone, bob takes first place.
            Assert.Contains("\"position\":1", bob.Expect("TOUR_PRIZE"));
            // Quitting clears the tournament model and sets the socket status to the string
            // "null".
            Assert.Equal((null, "null"), (Core.main.tourModel, Core.main.moss.Status));
        }

        // MainController: a starting notice while busy in a tournament declines that one, without
        // a popup, and alice stays in hers (her match comes); another tournament's disqualification
        // is ignored, this one's ends it.
        [Fact]
        public void TourNoticesWhileInATournament()
        {
            // A two-second pause before the first round.
            TourClock.PauseSeconds = 2;
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            using var bob = new MossBot(game.Port, "bob", "bob123");
            int id = StartTour(game, bob);
            Answer(bob, id, true);
            // Notices for other tournaments (ids 98 and 99) arrive while alice is in hers.
            bob.Send("_invoke", "1", "", "TOUR_STARTING", "{\"id_tour\":98,\"name\":\"Other Cup\"}");
            bob.Send("_invoke", "1", "", "TOUR_DISQUALIFIED", "{\"id_tour\":99,\"name\":\"Other Cup\"}");
            // Her match still comes, so those notices changed nothing.
            game.RunUntil(() => Scene == "Game", "alice's match");
            bob.Send("_invoke", "1", "", "TOUR_DISQUALIFIED", "{\"id_tour\":" + id + ",\"name\":\"Live Cup\"}");
            game.RunUntil(() => HomeUi.Popup<PopUpOk>()?.messageHolder.text.Contains("disqualified") == true && Core.main.moss.Status == "null", "the disqualification");
            // Only one PopUpOk is shown, so the other tournament's notices raised none.
            Assert.Single(Core.notify.GetComponentsInChildren<PopUpOk>());
            Assert.Null(Core.main.tourModel);
        }
    }
}
