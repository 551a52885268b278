/*
 * Drives the Home scene's club screens through their own buttons and methods inside a GameHarness.
 * Each test logs in as a seeded user, then asserts on player state in Core.main.player, on screen
 * texts and on the popups queued in Core.notify. Small helpers open a screen, press OK on the
 * newest popup, pick a list row, and run the stadium's build and remove flows. Server replies
 * arrive later, so each step that depends on one polls with game.RunUntil for a visible effect
 * before asserting. Every test builds and disposes its own harness, so no state carries from one
 * test to the next.
 */
using System.Linq;
using AldeTra;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Home and club jobs (J12-J14, J16-J19, J22, J23) and the rules they rest on.</summary>
    public class ClubTests
    {
        /// <summary>
        /// This is a property rather than a cached field, so every use looks up the HomeController
        /// that exists at that moment.
        /// </summary>
        static HomeController Home => GameHarness.Find<HomeController>();
        static PlayerController Player => Core.main.player;

        /// <summary>
        /// Navigates, then runs one 0.1 s frame so the screen is shown, and only then finds the
        /// first component of type T.
        /// </summary>
        static T Open<T>(ScreenTypes type) where T : Component
        {
            Home.NavigateTo(type);
            EngineLoop.Frame(0.1f);
            return GameHarness.Find<T>();
        }

        /// <summary>Lets a just-shown popup run Start (which wires its buttons), then presses OK.</summary>
        static void PressOk()
        {
            EngineLoop.Frame(0.1f);
            ((PopUpOk)Core.notify._popups.Last()).okButton.onClick.Invoke();
        }

        /// <summary>
        /// Reads the message of the newest queued popup. It casts to PopUpOk, so it works only
        /// while that popup is an OK popup.
        /// </summary>
        static string LastNotice => ((PopUpOk)Core.notify._popups.Last()).messageHolder.text;

        /// <summary>
        /// Row is a zero-based index into GenericList.items. Clicking the row's Button selects it
        /// the same way a tap would.
        /// </summary>
        static void Pick(GenericList list, int row) => list.items[row].GetComponent<Button>().onClick.Invoke();

        /// <summary>Picks an add-on row and confirms the build.</summary>
        static void Build(GameHarness game, StadiumScreen stadium, int row)
        {
            Pick(stadium.StadiumAddonList, row);
            stadium.BuildButton.onClick.Invoke();
            // Capacity is read before confirming, so the wait below can tell when the server's
            // reply has changed it. Because of that, Build does not depend on the starting number
            // of seats.
            int seats = Player.StadiumCapacity;
            stadium.ConfirmPopUp.BuildButton.onClick.Invoke();
            game.RunUntil(() => Player.StadiumCapacity != seats, "seats added");
        }

        /// <summary>Sets the remove panel's wheels and presses its remove button.</summary>
        static void AskToRemove(StadiumScreen stadium, int thousands, int hundreds)
        {
            stadium.removeButton.onClick.Invoke();
            stadium.seatsRemovePanel.thousandsInput.GotoIndex(thousands);
            stadium.seatsRemovePanel.hundredsInput.GotoIndex(hundreds);
            stadium.seatsRemovePanel.removeButton.onClick.Invoke();
        }

        [Fact]
        public void ANewClubSeesTheTutorialThenIsKeptOnTheKeepersUntilItSignsOne()
        {
            // On a fresh club the tutorial is shown by hand, paged from 1 of 3 to 2 of 3, then
            // closed. Closing also removes it from the popup queue, so LastNotice now reads the
            // goalkeeper notice that was queued behind it.
            using var game = new GameHarness();
            game.LoginAs("carol", "carol123");
            var tutorial = Core.notify.tutorialPopUp;
            Core.notify.Show(NotifyType.Tutorial);
            Assert.Equal("1 / 3", tutorial.pageText.text);
            tutorial.nextButton.onClick.Invoke();
            Assert.Equal("2 / 3", tutorial.pageText.text);
            tutorial.closeButton.onClick.Invoke();
            Assert.False(tutorial.IsShown);
            Assert.DoesNotContain(tutorial, Core.notify._popups);
            Assert.Equal("Your goalkeeper left the club. Hire a new one.", LastNotice);

            // OK on that notice turns on the goalkeeper lockdown and moves Home to the keepers
            // screen. Back is then refused with a notice, so the club stays there until it signs a
            // keeper.
            PressOk();
            Assert.True(HomeController.GoalkeeperLockdown);
            Assert.Equal(ScreenTypes.GoalKeeper, Home.CurrentScreenType);
            GameHarness.Find<NavigationHistoryController>().Back();
            Assert.Equal(ScreenTypes.GoalKeeper, Home.CurrentScreenType);
            Assert.Equal("Hire a goalkeeper first.", LastNotice);

            var keepers = GameHarness.Find<KeepersScreen>();
            // The buy button stays off until a row is picked, and it is off again once the keeper
            // is signed.
            Assert.False(keepers.buyButton.interactable);
            Pick(keepers.list, 0);
            keepers.buyButton.onClick.Invoke();
            keepers.popupPanels[0].transform.Find("ConfirmButton").GetComponent<Button>().onClick.Invoke();
            game.RunUntil(() => Player.KeeperId == 1, "keeper signed");
            Assert.False(keepers.buyButton.interactable);
            // The signing leaves 1500 credits, which the credits label shows with a space as the
            // thousands separator. It also lifts the lockdown, so BackHome reaches Home.
            Assert.Equal(1500, Player.Credits);
            Assert.Equal("1 500", GameHarness.Find<UserCredits>().GetComponent<Text>().text);
            Assert.False(HomeController.GoalkeeperLockdown);
            Home.BackHome();
            Assert.Equal(ScreenTypes.Home, Home.CurrentScreenType);
        }

        [Fact]
        public void TheMenusOpenEveryHomeScreenAndBackReturnsToTheMenu()
        {
            // Walks every NavigateTo button in the main menu, then every link inside the screen
            // that button opened. QuickGame links are skipped because they leave the Home scene
            // for the lobby. After each link, Back must return to the menu's screen, and the
            // navigation panel's Home button ends each round on Home.
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var history = GameHarness.Find<NavigationHistoryController>();
            foreach (var menu in Home.GetComponentInChildren<MainMenu>().GetComponentsInChildren<NavigateTo>())
            {
                menu.GetComponent<Button>().onClick.Invoke();
                EngineLoop.Frame(0.1f);
                Assert.Equal(menu.NavigateTarget, Home.CurrentScreenType);
                foreach (var link in Home.iscreens.OfType<ScreenViewBase>().Single(s => s.ScreenType == menu.NavigateTarget)
                    .GetComponentsInChildren<NavigateTo>().Where(n => n.NavigateTarget != ScreenTypes.QuickGame))
                {
                    link.GetComponent<Button>().onClick.Invoke();
                    EngineLoop.Frame(0.1f);
                    // Single throws when no screen, or more than one, has the link's target type,
                    // so a bad link target also fails here. The link's name labels a failing
                    // assert.
                    Assert.True(Home.iscreens.OfType<ScreenViewBase>().Single(s => s.ScreenType == link.NavigateTarget).gameObject.activeSelf, link.name);
                    history.Back();
                    Assert.Equal(menu.NavigateTarget, Home.CurrentScreenType);
                }
                history.NavigationPanel.HomeButton.onClick.Invoke();
                Assert.Equal(ScreenTypes.Home, Home.CurrentScreenType);
            }
        }

        [Fact]
        public void AnEndedSeasonShowsItsSummaryOnce()
        {
            using var game = new GameHarness();
            // This account has an ended season. The summary fills in after login, and its title
            // names the season of the previous month. For rank 5 the trophy shown is trophies[2].
            game.LoginAs("bob", "bob123");
            var summary = Core.notify.seasonEndPopup;
            game.RunUntil(() => summary.rank.text != "", "season summary");
            Assert.Equal($"Season {System.DateTime.Now.AddMonths(-1):yyyy'/'MM} - Division 1", summary.title.text);
            Assert.Equal("Rank 5", summary.rank.text);
            Assert.Same(summary.trophies[2], summary.trophy.sprite);
            // NewSeasonInfo is already cleared once the summary is up. After a relaunch that keeps
            // the saved prefs and boots straight into Home, the summary must not show again.
            Assert.False(Player.NewSeasonInfo);
            summary.OnCloseClicked();
            Assert.False(summary.IsShown);

            game.Relaunch(keepPrefs: true);
            game.Boot("Home");
            Assert.False(Core.notify.seasonEndPopup.IsShown);
        }

        [Fact]
        public void APurchaseSuggestionAfterAMatchLeadsToTheStore()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            // QuickGame moves to the Lobby scene. The buy-incentive popup is shown there with
            // Store as its target, and OK must bring the game back to Home on the Store screen.
            Home.NavigateTo(ScreenTypes.QuickGame);
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Lobby", "lobby");
            var offer = (PopUpBuy)Core.notify.Show(NotifyType.BuyIncentivePopup, "", MultiLangText.Translate("buy_message_defeat_shoes"));
            offer.screenType = ScreenTypes.Store;
            PressOk();
            // "Home &&" relies on Unity's object truth test, which is false for a null or
            // destroyed object. The wait therefore keeps polling until a live HomeController is
            // showing Store.
            game.RunUntil(() => Home && Home.CurrentScreenType == ScreenTypes.Store, "store");
        }

        [Fact]
        public void SeatsAreAddedAndRemovedForCredits()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var stadium = Open<StadiumScreen>(ScreenTypes.Stadium);
            // This first build is cancelled in its confirm popup, so only the Build call below
            // costs credits.
            Pick(stadium.StadiumAddonList, 0);
            stadium.BuildButton.onClick.Invoke();
            stadium.ConfirmPopUp.CancelButton.onClick.Invoke();
            Build(game, stadium, 0);
            // The asserted totals fit 1000 credits for the 500 seats of row 0 and 2 credits per
            // removed seat. Credits run 24000, 22000 after removing 1000 seats, then -1000 for 500
            // seats, -200 for 100 seats and -1000 for one more build, giving 19800. Seats run
            // 8500, 7500, 7000, 6900, 7400.
            Assert.Equal(24000, Player.Credits);
            Assert.Equal("Next level needs 6 500 seats", stadium.TipIncrease.text);

            // The wheel indices pick the digits: thousands 1 and hundreds 0 ask for 1000 seats.
            // The confirm message shows that number wrapped in size and colour markup.
            AskToRemove(stadium, 1, 0);
            Assert.Equal("You are about to remove <size=42><color=#FFD933FF>1 000</color></size> seats", stadium.ConfirmPopUp.BuildMessage.text);
            stadium.ConfirmPopUp.BuildButton.onClick.Invoke();
            game.RunUntil(() => Player.StadiumCapacity == 7500, "seats removed");
            Assert.Equal(22000, Player.Credits);
            Assert.Contains("7 500", stadium.Capacity.GetComponent<Text>().text);

            AskToRemove(stadium, 0, 5);
            stadium.ConfirmPopUp.BuildButton.onClick.Invoke();
            game.RunUntil(() => Player.StadiumCapacity == 7000, "seats removed again");
            // After the panel is opened and closed, a request for 0 seats leaves it open and shows
            // no confirm. Setting hundreds to 1 on the same panel then removes 100 seats.
            stadium.removeButton.onClick.Invoke();
            stadium.CloseRemoveSeatsPanel();
            AskToRemove(stadium, 0, 0);
            Assert.True(stadium.seatsRemovePanel.gameObject.activeSelf);
            stadium.seatsRemovePanel.hundredsInput.GotoIndex(1);
            stadium.seatsRemovePanel.removeButton.onClick.Invoke();
            stadium.ConfirmPopUp.BuildButton.onClick.Invoke();
            game.RunUntil(() => Player.StadiumCapacity == 6900, "100 seats removed after a 0");
            Build(game, stadium, 0);
            Assert.Equal((19800, 7400), (Player.Credits, Player.StadiumCapacity));
        }

        [Theory]
        [InlineData(2, 3, "You cannot remove that many seats.")]
        [InlineData(0, 6, "Not enough credits.")]
        public void SeatsCannotGoBelowTheMinimumNorCostMoreThanTheCredits(int thousands, int hundreds, string notice)
        {
            // After the build this account holds 1000 credits and 2500 seats, and row 1 is then
            // too dear, so its build button stays off.
            using var game = new GameHarness();
            game.LoginAs("carol", "carol123");
            var stadium = Open<StadiumScreen>(ScreenTypes.Stadium);
            Build(game, stadium, 0);
            Pick(stadium.StadiumAddonList, 1);
            Assert.False(stadium.BuildButton.interactable);

            // Asking for 2300 seats is refused as too many. Asking for 600 seats at 2 credits each
            // would cost 1200, which is more than the 1000 held. In both cases no confirm appears
            // and credits and seats are unchanged.
            AskToRemove(stadium, thousands, hundreds);
            Assert.Equal(notice, LastNotice);
            Assert.False(stadium.ConfirmPopUp.IsShown);
            Assert.Equal((1000, 2500), (Player.Credits, Player.StadiumCapacity));
        }

        [Theory]
        [InlineData("dave", "dave123", 0, true)]
        [InlineData("dave", "dave123", 2, false)]
        [InlineData("alice", "alice123", 2, false)]
        public void AKeeperCanBeSignedOnlyWithItsPriceAndAWageInCreditsAndNotTwice(string user, string password, int row, bool allowed)
        {
            // Each case gives a login, the keeper row to pick, and whether the buy button should
            // then be interactable. Only the button is checked, so nothing is bought.
            using var game = new GameHarness();
            game.LoginAs(user, password);
            var keepers = Open<KeepersScreen>(ScreenTypes.GoalKeeper);
            Pick(keepers.list, row);
            Assert.Equal(allowed, keepers.buyButton.interactable);
        }

        [Fact]
        public void TheFinancesSumTheWeekAndTheSeason()
        {
            using var game = new GameHarness();
            game.State().Find("alice").ledger.Add(new ServerStandIn.Entry { id_activity_type = 9, value = 300, week = 0 });
            game.LoginAs("alice", "alice123");
            var finances = Open<FinancesScreen>(ScreenTypes.Finance);
            string Value(GameObject box, string row) => box.transform.Find(row).GetComponent<Text>().text;
            // The Difference text stays empty until the reply arrives, so waiting on it covers the
            // other rows too. Income 2500 less costs 700 gives +1800.
            game.RunUntil(() => Value(finances.weekValuesContainer, "Difference") != "", "financials");
            Assert.Equal(("2 500", "-700", "+1 800"), (Value(finances.weekValuesContainer, "TotalIncome"),
                Value(finances.weekValuesContainer, "TotalCosts"), Value(finances.weekValuesContainer, "Difference")));
            Assert.Equal("+7 200", Value(finances.seasonValuesContainer, "Difference"));
            // The sponsor line is filled separately, so it needs its own wait.
            game.RunUntil(() => finances.MySponsorValue.text == "1 000 / week", "my sponsor");
        }

        [Fact]
        public void AClubWithoutASponsorIsSentToChooseOne()
        {
            using var game = new GameHarness();
            game.Boot();
            // A Facebook login with no seeded club reaches Home without a sponsor, and a notice
            // sends it to choose one. The sponsors list is made to fail before that OK is pressed,
            // so the picker opens and then closes on the failure.
            GameHarness.Find<LoginController>().DoFacebookLogin();
            game.RunUntil(() => Home, "Home");
            EngineLoop.Frame(0.1f);
            game.State().Failing.Add("API_SPONSORS_LIST");
            PressOk();
            var finances = GameHarness.Find<FinancesScreen>();
            var picker = finances.popupPanels[0].GetComponent<SponsorPopUp>();
            game.RunUntil(() => !picker.IsShown, "the picker closed on a failed list", 5);
            game.Wait(1);           // the credits reply opens the picker again, and its list fails too
            PressOk();
            game.State().Failing.Clear();
            // With failures cleared, the picker opens on page 1 of 3. The second offer is
            // contracted, which gives sponsor id 2 at 1800 a week for 8 weeks.
            finances.OpenSponsor();
            game.RunUntil(() => picker.pageText.text == "1 / 3", "sponsor offers");
            picker.nextButton.onClick.Invoke();
            picker.ContractSponsor();
            game.RunUntil(() => finances.MySponsorValue.text == "1 800 / week", "my sponsor");
            Assert.Equal(2, Player.Sponsor.id);
            Assert.Equal("8 weeks", finances.MySponsorTime.text);
        }
    }
}
