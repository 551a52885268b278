/*
 * Tests of the login screen and the session that work through a GameHarness. Each test boots the
 * game, then fills UI fields or calls the controllers' handlers directly. It then steps the engine
 * with RunUntil until a scene, a panel or the saved "PlayerData" pref reaches the expected state,
 * and asserts on scene names, texts, label colours and pref contents. Every test owns its harness
 * through a using declaration, so the harness is disposed when the test ends. Relaunch followed by
 * Boot stands for the next start, and keepPrefs decides whether the saved login survives it.
 * Private handlers of MainController and RegisterPanel are reached by reflection to force error
 * answers.
 */
using System;
using AldeTra;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account jobs of the login screen and the session (J02-J04, J06-J11).</summary>
    public class AccountTests
    {
        static string Scene => SceneManager.GetActiveScene().name;
        static LoginController Login => GameHarness.Find<LoginController>();
        /// <summary>
        /// The saved login is read as raw text from the "PlayerData" pref; the tests only search it
        /// for substrings or compare it with "" to see that nothing was saved.
        /// </summary>
        static string SavedLogin => PlayerPrefs.GetString("PlayerData", "");

        /// <summary>Lets a just-shown popup run Start (which wires its buttons), then presses OK.</summary>
        static void ConfirmPopup()
        {
            EngineLoop.Frame(0.1f);
            GameHarness.Find<PopUpOk>().okButton.onClick.Invoke();
        }

        /// <summary>
        /// Both password boxes get the same value so that only the name, e-mail or club can be
        /// refused; the Register button must stay disabled until the terms are accepted.
        /// </summary>
        static RegisterPanel FillRegisterForm(string user, string email, string club)
        {
            Login.OpenRegisterPanel();
            EngineLoop.Frame(0.1f);
            var reg = Login.registerPanel;
            reg.Username.text = user;
            reg.Email.text = email;
            reg.ClubName.text = club;
            reg.Password.text = reg.PasswordRepeat.text = "secret1";
            Assert.False(reg.RegisterButton.interactable);
            reg.AcceptTerms(true);
            Assert.True(reg.RegisterButton.interactable);
            return reg;
        }

        // Labels start white (the Text default); MarkAsError turns one red, then fades it back over 8 s.
        static bool Marked(ErrorLabel label) => label.GetComponent<Text>().color != Color.white;

        /// <summary>
        /// The first attempt must show the fail panel with its message and must carry the typed
        /// e-mail into the reset-password panel; the retry with the right password must then reach
        /// Home.
        /// </summary>
        [Fact]
        public void WrongPasswordShowsTheFailPanelAndATryAgainLogsIn()
        {
            using var game = new GameHarness();
            game.Boot();
            Login.username.text = "alice@example.com";
            Login.password.text = "wrong";
            Login.DoLogin();
            game.RunUntil(() => Login.FailPanel.gameObject.activeSelf, "fail panel");
            Assert.Equal("Incorrect login data.", Login.FailPanel.message.GetComponent<Text>().text);
            Assert.Equal("alice@example.com", Login.resetPassPanel.email.text);

            Login.TryAgainLogin();
            Login.password.text = "alice123";
            Login.DoLogin();
            game.RunUntil(() => Scene == "Home", "Home");
            // One more frame lets the Home screen's components fill their texts before the club
            // subtitle and the credits are read.
            EngineLoop.Frame(0.1f);
            Assert.Equal("Club: Alice United", GameHarness.Find<ScreenTitle>().subTitle.text);
            // The credits are shown with a space as the thousands separator.
            Assert.Equal("25 000", GameHarness.Find<UserCredits>().GetComponent<Text>().text);
        }

        [Fact]
        public void TheNextStartLogsInWithTheSavedLogin()
        {
            using var game = new GameHarness();
            game.LoginAs("bob", "bob123");
            // keepPrefs carries PlayerPrefs across the relaunch, so Boot("Home") can only reach
            // Home through the login bob saved in the first session.
            game.Relaunch(keepPrefs: true);
            game.Boot("Home");
            Assert.Equal("Bob Rovers", Core.main.player.ClubName);
        }

        [Fact]
        public void FacebookLoginLoadsTheLinkedClubAndTheNextStartLogsInWithIt()
        {
            using var game = new GameHarness();
            game.Boot();
            Login.DoFacebookLogin();
            game.RunUntil(() => Scene == "Home", "Home");
            Assert.Equal("Social Stars", Core.main.player.ClubName);
            // The saved login must hold the Facebook user id so that the next start can log in
            // without the Facebook dialog.
            Assert.Contains("fb-test-user", SavedLogin);

            game.Relaunch(keepPrefs: true);
            game.Boot("Home");
            Assert.Equal("Social Stars", Core.main.player.ClubName);

            // A reset of the saved login (MainController's, after errors) drops the token too.
            Assert.Contains("fb-test-token", SavedLogin);
            // ReloadLoginAndReset is private, so reflection calls it on Core.main to run the reset
            // that the error paths use.
            typeof(MainController).GetMethod("ReloadLoginAndReset", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Core.main, null);
            Assert.DoesNotContain("fb-test-token", SavedLogin);
        }

        [Fact]
        public void GuestPlaysWithANewClubThatIsNotSaved()
        {
            using var game = new GameHarness();
            game.Boot();
            Login.DoLoginGuest();
            game.RunUntil(() => Scene == "Home", "Home");
            Assert.StartsWith("Guest", Core.main.player.ClubName);
            // A guest session must leave no saved login at all, so the next start shows the login
            // screen.
            Assert.Equal("", SavedLogin);
        }

        [Fact]
        public void RegisterLogsTheNewClubInAndTheSameEmailAgainIsMarked()
        {
            using var game = new GameHarness();
            game.Boot();
            var reg = FillRegisterForm("newbie", "newbie@example.com", "Newbie Town");
            // The terms panel is opened and given a frame so that its scrollable text is filled
            // before it is checked.
            reg.OpenTermsPanel();
            EngineLoop.Frame(0.1f);
            Assert.StartsWith("Terms of use", reg.termsPanel.scrollableText.text);
            reg.RegisterButton.onClick.Invoke();
            game.RunUntil(() => Scene == "Home", "Home");
            Assert.Equal("Newbie Town", Core.main.player.ClubName);

            game.Relaunch();
            game.Boot();
            reg = FillRegisterForm("newbie2", "newbie@example.com", "Other Town");
            reg.RegisterButton.onClick.Invoke();
            game.RunUntil(() => Marked(reg.EmailLabel), "e-mail marked");
            Assert.False(Marked(reg.ClubNameLabel) || Marked(reg.UsernameLabel));
            // After a refusal the Register button must be usable again, so that the player can
            // correct the form.
            Assert.True(reg.RegisterButton.interactable);

            // The server's unknown-error answer (-1) gives the buttons back too.
            reg.GetComponent<EnableAllButtons>().off();
            typeof(RegisterPanel).GetMethod("OnRegisterCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(reg, new object[] { new GenericResponseVO { code = (int)GenericResponseErrors.RET_UNKNOWN } });
            Assert.True(reg.CancelButton.interactable && reg.RegisterButton.interactable);
        }

        // Each error bit of the server's answer marks its own field.
        [Theory]
        [InlineData("alice", "new@example.com", "New Town", "UsernameLabel")]
        [InlineData("newbie", "new@example.com", "Bob Rovers", "ClubNameLabel")]
        [InlineData("newbie", "new@example.com", "X", "ClubNameLabel")]
        public void ARefusedRegistrationMarksTheFieldOfEachErrorBit(string user, string email, string club, string marked)
        {
            using var game = new GameHarness();
            game.Boot();
            var reg = FillRegisterForm(user, email, club);
            // Regist is called directly, not through onClick, to reach the same request path as
            // the button.
            reg.Regist();
            var labels = new[] { reg.UsernameLabel, reg.EmailLabel, reg.ClubNameLabel };
            game.RunUntil(() => Array.Exists(labels, Marked), "a marked field");
            // Exactly one label may be marked, and it must be the one whose GameObject name was
            // given.
            Assert.All(labels, l => Assert.Equal(l.name == marked, Marked(l)));
        }

        [Theory]
        [InlineData("carol@example.com", "Request sent. Check your email.", false)]
        [InlineData("nobody@example.com", "Email not found.", true)]
        [InlineData("abc", "Please enter a valid email.", true)]
        public void ResetPasswordSendsTheRequestForAKnownEmailOnly(string email, string message, bool panelStays)
        {
            using var game = new GameHarness();
            game.Boot();
            var reset = Login.resetPassPanel;
            reset.Show();
            EngineLoop.Frame(0.1f);
            reset.email.text = email;
            reset.ResetPassword();
            game.RunUntil(() => GameHarness.Find<PopUpOk>(), "notice");
            Assert.Equal(message, GameHarness.Find<PopUpOk>().messageHolder.text);
            Assert.Equal(panelStays, reset.gameObject.activeSelf);
            reset.Show();
            Assert.All(reset.GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
        }

        [Fact]
        public void LanguageButtonRestartsCoreInTheOtherLanguage()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            // The button is looked up through a function so that it is found again in the scene
            // that exists after the restart.
            Func<Button> pt = () => GameHarness.Find<LanguageButton>().transform.parent.Find("Language_pt").GetComponent<Button>();
            pt().onClick.Invoke();
            game.RunUntil(() => Scene == "Intro", "restart");
            game.RunUntil(() => Scene == "Home", "Home");
            Assert.Equal("pt", Core.Language);
            Assert.Equal("Sair", Core.locale["logout"]);
            // The button of the language now in use must be disabled.
            Assert.False(pt().interactable);
        }

        // MainController's Escape logout resets the saved login: the login screen keeps the name, and
        // neither it nor the next start logs in (auto-login would show "Connecting...").
        [Fact]
        public void EscapeLogoutStaysOnTheLoginScreenAndTheNextStartToo()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            // The Escape press is handled on the next frame, which opens the logout confirmation
            // that ConfirmPopup answers.
            Input.PressKey(KeyCode.Escape);
            EngineLoop.Frame(0.1f);
            ConfirmPopup();
            game.RunUntil(() => Scene == "Intro", "Intro");
            EngineLoop.Frame(0.1f);
            Assert.False(Login.infoPanel.activeSelf);
            Assert.Equal("alice", Login.username.text);
            // The password box must come back empty while the name is kept.
            Assert.Equal("", Login.password.text);

            game.Relaunch(keepPrefs: true);
            game.Boot();
            Assert.False(Login.infoPanel.activeSelf);
        }

        // J04 and MainController.OnMossError: each error reloads the login screen after 2 s; a server
        // back within the retries logs the saved login in (one login handler, however many screens
        // came and went); the first error grants 5 retries, and the 7th resets the saved login.
        [Fact]
        public void ServerRestartWhileInHomeRetriesLogsInOnceAndResetsAfterSevenErrors()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            int errors = 0;
            // Errors are counted through the client's errorEvent so that the reset can be checked
            // at exactly the seventh error.
            Core.main.moss.errorEvent += _ => errors++;
            game.Server.Dispose();
            game.RunUntil(() => errors == 3, "three errors", 60);
            // However many times the login screen was reloaded during the outage, only one handler
            // may remain on the login event, or the later login would run twice.
            Assert.Single(Core.main.moss.UserAPILogin_Evt.GetInvocationList());
            // The new server listens on the same port, so the client's retries reach it without
            // any change on the client side.
            game.Server = new StandInServer(game.Port);
            game.Server.Start();
            game.RunUntil(() => Scene == "Home", "Home again", 60);

            // The count restarts for the second outage, and the saved login must be reset after
            // exactly 7 errors.
            errors = 0;
            game.Server.Dispose();
            game.RunUntil(() => !SavedLogin.Contains("alice@"), "saved login reset", 60);
            Assert.Equal(7, errors);
            // The reset keeps the username in the saved login and drops only the e-mail, which is
            // why the login screen can still show the name.
            Assert.Contains("\"username\":\"alice\"", SavedLogin);
        }

        // MainController.OnDoubleLogin: the session a second login drops resets the saved login on its
        // first error (a plain error only retries), and stays on the login screen.
        [Fact]
        public void ADoubleLoginResetsTheSavedLoginOnTheFirstErrorAndStaysOnTheLoginScreen()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            int errors = 0;
            Core.main.moss.errorEvent += _ => errors++;
            // A second client logging in as alice drops the game's session; the using declaration
            // closes that client at the end of the test.
            using var other = new MossBot(game.Port, "alice", "alice123");
            game.RunUntil(() => !SavedLogin.Contains("alice@"), "saved login reset");
            // A single error must be enough to reset the saved login, unlike the plain server
            // loss, which first retries.
            Assert.Equal(1, errors);
            game.RunUntil(() => Scene == "Intro", "Intro");
            EngineLoop.Frame(0.1f);
            Assert.False(Login.infoPanel.activeSelf);
        }
    }
}
