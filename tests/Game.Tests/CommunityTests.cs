// Profile and community jobs (J24-J31, J37) through the Home screens' own methods and buttons,
// against the server stand-in; two-player jobs log the second player in on a new device.
using System;
using System.Linq;
using System.Reflection;
using AldeTra;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CommunityTests
    {
        // The Community screen once its inbox has arrived (every seeded player has mail).
        static CommunityScreen Community(GameHarness game)
        {
            var c = game.Open<CommunityScreen>(ScreenTypes.Community);
            // Tests index messageList.items straight away, so the wait must finish before the
            // screen is returned.
            game.RunUntil(() => c.messageList.items.Count > 0, "the inbox");
            return c;
        }

        [Fact]
        public void ProfileEditsAreKeptAfterANewLogin()
        {
            using var game = new GameHarness();
            game.State().Find("alice").id_division = 2;
            game.LoginAs("alice", "alice123");
            var p = game.Open<ProfileScreen>(ScreenTypes.Profile);
            p.inputName.text = "Alicia";
            p.inputClubName.text = "Alice City";
            p.inputCountry.GetComponent<Dropdown>().value = 2;
            p.inputMessage.text = "Coach since 2020";
            p.inputPass.text = p.inputPassConfirm.text = "newpass1";
            // The first save is made to fail. After its notice is dismissed, the save button must
            // become interactable again, and only then is the real save pressed.
            game.State().Failing.Add("API_PROFILE_UPDATE");
            p.OnSaveButtonClick();
            game.Ok();
            var save = p.transform.Find("SaveButton").GetComponent<Button>();
            game.RunUntil(() => save.interactable, "the save button after a failed save", 5);
            game.State().Failing.Clear();
            game.Press(save);
            game.Ok();
            game.RunUntil(() => GameHarness.Find<HomeController>().CurrentScreenType == ScreenTypes.Home, "back home");
            // The country id behind dropdown entry 2 is taken from the game data, because
            // inputCountry.CurrentId reports the id, not the index.
            int country = Core.main.gameData.country[2].id;
            // A second client on the harness port logs in as bob and asks for user 1's data. The
            // reply must still carry division 2, so the profile save left it alone.
            using (var bob = new MossBot(game.Port, "bob", "bob123"))
            {
                bob.Send("_getUser", "1", "");
                Assert.Contains("\"division\":\"2\"", bob.Expect("_getUser"));
            }

            // After a relaunch the new password logs in and every edited field reads back. Editing
            // the message and exiting then asks to confirm leaving without saving.
            game.Relaunch();
            game.LoginAs("alice", "newpass1");
            p = game.Open<ProfileScreen>(ScreenTypes.Profile);
            Assert.Equal(("Alicia", "Alice City", "Coach since 2020", country),
                (p.inputName.text, p.inputClubName.text, p.inputMessage.text, p.inputCountry.CurrentId));
            p.inputMessage.text = "Coach since 2021";
            p.OnExitButtonClick();
            Assert.Equal(MultiLangText.Translate("exit_w_saving_confirm"), game.Notice());
        }

        // Empty fields stop on the client with a notice; the server's MossErrors login bits mark
        // the label of each field it refuses (several at once).
        [Theory]
        [InlineData("", "Alice United", "", "name")]
        [InlineData("Alice", "", "", "club")]
        [InlineData("Alice", "Bob Rovers", "", "club")]
        [InlineData("A<>", "Bad<Club>", "", "name club")]
        [InlineData("Alice", "Alice United", "long", "bio")]
        public void ProfileValidationMarksTheRefusedFields(string name, string club, string bio, string marked)
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var p = game.Open<ProfileScreen>(ScreenTypes.Profile);
            p.inputName.text = name;
            p.inputClubName.text = club;
            // The value "long" stands for a 300-character bio.
            p.inputMessage.text = bio == "long" ? new string('x', 300) : bio;
            p.OnSaveButtonClick();
            game.Ok();
            // Got lists the keys of the labels that HomeUi.Marked reports, in name, club, bio
            // order, so two refused fields read "name club". An empty result means nothing is
            // marked yet, which is why the wait below polls for a non-empty string.
            string Got() => string.Join(" ", new[] { ("name", p.UsernameLabel), ("club", p.ClubNameLabel), ("bio", p.BioLabel) }
                .Where(x => HomeUi.Marked(x.Item2)).Select(x => x.Item1));
            game.RunUntil(() => Got() != "", "a marked field");
            Assert.Equal(marked, Got());
            Assert.Equal(ScreenTypes.Profile, GameHarness.Find<HomeController>().CurrentScreenType);
            Assert.Equal("Alice United", game.State().Find("alice").club_name);
        }

        [Fact]
        public void ChosenLogoIsSavedWithTheProfile()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var p = game.Open<ProfileScreen>(ScreenTypes.Profile);
            // The popup's orientation is set before it opens. The 0.2 s wait lets it appear before
            // Next picks the second logo, and confirming hides it.
            p.logoPopup.orientation = OrientationType.VERTICAL;
            p.OnLogoButtonClick();
            game.Wait(0.2);
            game.Press(p.logoPopup.nextButton);
            game.Press(p.logoPopup.confirmarButton);
            Assert.False(p.logoPopup.gameObject.activeSelf);
            p.OnSaveButtonClick();
            game.Ok();
            game.RunUntil(() => Core.main.player.LogoId == 3, "the logo saved");
            Assert.Equal(3, game.State().Find("alice").id_logo);
            p.OnLogoButtonClick();   // shown again at once: the first page back in place
            Assert.Equal(Vector2.zero, p.logoPopup.page1.rectTransform.anchoredPosition);
        }

        [Fact]
        public void DeletedAccountCanNoLongerLogIn()
        {
            using var game = new GameHarness();
            game.LoginAs("bob", "bob123");
            // The delete is confirmed through the OK popup and returns to the Intro scene. After a
            // relaunch, the same credentials are refused and the fail panel shows.
            game.Open<ProfileScreen>(ScreenTypes.Profile).OnDeleteButtonClick();
            game.Ok();
            game.RunUntil(() => SceneManager.GetActiveScene().name == "Intro", "back to the login screen");
            game.Relaunch();
            game.Boot();
            var login = GameHarness.Find<LoginController>();
            login.username.text = "bob";
            login.password.text = "bob123";
            login.DoLogin();
            game.RunUntil(() => login.FailPanel.gameObject.activeSelf, "login refused");
        }

        // Opening an unread message marks it read (the inbox and the badge count it no more);
        // "mark unread" counts it again.
        [Fact]
        public void InboxOpensAMessageAndCountsTheUnreadOnes()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var badge = GameHarness.Find<MessagesIndicator>();
            // The badge text counts unread mail right after login, before the Community screen is
            // opened.
            game.RunUntil(() => badge.text.text == "1", "one unread message");
            var c = Community(game);
            var rows = c.messageList.items.Cast<MessageListItem>().ToArray();
            Assert.Equal(new[] { "Rematch?", "Hello" }, rows.Select(r => r.Subject.text));
            Assert.Equal("06/12/2025", rows[0].Date.text);
            // Selecting the row and then calling OnSeeButton opens it. The 0.5 s wait lets the
            // popup fill its title and message.
            game.Press(rows[0].StripeButton);
            c.OnSeeButton();
            game.Wait(0.5);
            Assert.Equal(("Bob Rovers", "Good game. Rematch on Friday?"), (c.messagePopUp.Title.text, c.messagePopUp.Message.text));
            game.Press(c.messagePopUp.okButton);
            game.RunUntil(() => badge.text.text == "0", "no unread message");
            // At zero unread, the badge's image is hidden as well as its count being 0.
            Assert.False(badge.GetComponentInChildren<Image>(true).gameObject.activeSelf);

            // Row 0 is selected again because marking unread acts on the selected row.
            game.Press(c.messageList.items[0].StripeButton);
            c.OnNotReadButton();
            game.RunUntil(() => badge.text.text == "1", "one unread message again");
        }

        // Two players: alice writes to her friend bob, who sees the badge on Home, opens the
        // message and replies; alice finds the reply in her inbox.
        [Fact]
        public void MessageReachesTheOtherPlayerWhoReplies()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var c = Community(game);
            game.Press(c.tabFriends.GetComponent<Button>());
            // The friends tab loads its list from the server, so the rows are waited for.
            // contactButton opens the message popup as a new draft addressed to that friend.
            game.RunUntil(() => c.friendsList.items.Count > 0, "the friends list");
            var bob = c.friendsList.items.Cast<FriendsListItem>().Single(f => f.Team.text == "Bob Rovers");
            game.Press(bob.contactButton);
            c.messagePopUp.Subject.text = "Friday";
            c.messagePopUp.Message.text = "Rematch at 8?";
            game.Press(c.messagePopUp.SendButton);
            Assert.Contains("sent", game.Notice());
            game.Ok();
            game.Press(c.tabInbox.GetComponent<Button>());      // the inbox reloaded behind the friends tab leaves no blank row
            // Checking ListHolder's child count as well as items is what catches a stray row
            // object left in the holder.
            game.RunUntil(() => c.messageList.items.Count == 2 && c.messageList.ListHolder.childCount == 2, "alice's inbox, two rows");

            // A relaunch followed by a new login stands for the second device. The badge shows the
            // single unread message just sent.
            game.Relaunch();
            game.LoginAs("bob", "bob123");
            game.RunUntil(() => GameHarness.Find<MessagesIndicator>().text.text == "1", "bob's unread badge");
            c = Community(game);
            var mail = c.messageList.items.Cast<MessageListItem>().First();
            Assert.Equal(("Alice United", "Friday"), (mail.From.text, mail.Subject.text));
            game.Press(mail.StripeButton);
            c.OnSeeButton();
            game.Press(c.messagePopUp.SendButton);          // read mode: turns into a reply draft
            Assert.Equal("Re: Friday", c.messagePopUp.Subject.text);
            c.messagePopUp.Message.text = "Deal.";
            game.Press(c.messagePopUp.SendButton);
            game.Notice();                                   // the reply has reached the server

            game.Relaunch();
            // Back on the first account, the top inbox row must be the reply.
            game.LoginAs("alice", "alice123");
            c = Community(game);
            mail = c.messageList.items.Cast<MessageListItem>().First();
            Assert.Equal(("Bob Rovers", "Re: Friday"), (mail.From.text, mail.Subject.text));
        }

        [Fact]
        public void FriendsListIsSearchedByClubName()
        {
            using var game = new GameHarness();
            // Clubs 3 and 4 join the friend already seeded, which gives three rows. The first tab
            // press meets a failing list, and the second press, after the failures are cleared,
            // must load it.
            game.State().Find("alice").friends.AddRange(new[] { 3, 4 });
            game.LoginAs("alice", "alice123");
            var c = Community(game);
            game.State().Failing.Add("API_FRIEND_LIST");
            game.Press(c.tabFriends.GetComponent<Button>());
            game.State().Failing.Clear();
            game.Press(c.tabFriends.GetComponent<Button>());      // the buttons are back after a failed list
            game.RunUntil(() => c.friendsList.items.Count == 3, "the friends list");
            // The search acts at once, with no wait. Only rows whose club name contains the text,
            // regardless of case, stay active, and an empty search shows every row again.
            c.searchFriend.text = "ROV";
            Assert.Equal(new[] { "Bob Rovers" }, c.friendsList.items.Where(i => i.gameObject.activeSelf).Select(i => ((FriendsListItem)i).Team.text));
            c.searchFriend.text = "";
            Assert.All(c.friendsList.items, i => Assert.True(i.gameObject.activeSelf));
        }

        [Fact]
        public void QuestionSuggestionNeedsEveryField()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var c = Community(game);
            game.Press(c.tabCreateQuestion.GetComponent<Button>());
            var form = GameHarness.Find<CreateQuestionForm>();
            form.question.text = "Who won the 1998 cup?";
            form.answer.text = "France";
            form.option1.text = "Brazil";
            form.option2.text = "Italy";
            form.level.text = "2";
            game.Press(form.sendButton);
            Assert.Equal(MultiLangText.Translate("form_fields_error"), game.Notice());
            game.Ok();
            Assert.Empty(game.State().Submissions);
            form.option3.text = "Spain";
            game.Press(form.sendButton);
            Assert.Equal(MultiLangText.Translate("suggest_question_success"), game.Notice());
            Assert.Equal("France", (string)game.State().Submissions.Single()["answer"]);
            Assert.Equal("", form.question.text);
        }

        // From the sender of a message: the other club's profile and our head-to-head; adding
        // and then removing the friend.
        [Fact]
        public void OtherPlayersProfileShowsHeadToHeadAndAddsAndRemovesAFriend()
        {
            using var game = new GameHarness();
            // A result in which user 4 beat user 1 3-1 gives the head-to-head shown on that club's
            // profile: one win and no loss make 100.0%.
            game.State().Results.Add(new Result { id_user1 = 4, id_user2 = 1, score1 = 3, score2 = 1, date = "2025-12-11 18:00:00" });
            game.LoginAs("alice", "alice123");
            var c = Community(game);
            game.Press(c.messageList.items[1].StripeButton);      // "Hello" from Social Stars (4)
            c.OnViewProfileButton();
            PlayerProfilePopup pop = null;
            // The popup is looked up inside the wait because it appears only after the profile
            // request. The stats and ranking texts must also be filled before the asserts run.
            game.RunUntil(() => (pop = HomeUi.Popup<PlayerProfilePopup>()) && pop.statsText.text.Contains('%') && pop.rankingText.text.Contains("Division"), "the profile");
            Assert.Equal(("Social Stars", "FB Fan"), (pop.messageHolder.text, pop.coachText.text));
            Assert.Equal("1 W | 0 L (100.0%)", pop.statsText.text);
            int rank = game.State().Ranking(game.State().Find(4));
            Assert.Equal(rank + " | Division 2", pop.rankingText.text);
            Assert.Equal((rank.ToString(), "1"), (pop.bestPosText.text, pop.cupsWonText.text));
            game.Press(pop.addFriendButton);
            game.RunUntil(() => game.State().Find("alice").friends.Contains(4), "friend added");
            pop.Hide();
            c.OnViewProfileButton();
            game.RunUntil(() => (pop = HomeUi.Popup<PlayerProfilePopup>()) && pop.cupsWonText.text == "1", "the profile again");
            game.Press(pop.removeFriendButton);
            game.RunUntil(() => !game.State().Find("alice").friends.Contains(4), "friend removed");
            Assert.True(pop.addFriendButton.isActiveAndEnabled);

            pop.Hide();
            // The popup is shown directly, without a selected message, and loaded for club 5. Its
            // goalkeeper marker must become active.
            pop = Core.notify.Show(NotifyType.ProfilePopup) as PlayerProfilePopup;
            pop.Load(5, false);                                   // Dave Keeperless, as his league row opens it
            game.RunUntil(() => pop.gkeeper.gameObject.activeSelf, "the profile of a club without a goalkeeper", 5);
        }

        // Adding a friend past the friends limit: the server refuses with the MossErrors friend code
        // and the popup keeps the friend buttons off.
        [Fact]
        public void RefusedFriendRequestsChangeNothing()
        {
            using var game = new GameHarness();
            // With a limit of 1 and one friend already held, adding club 4 is refused. The 1 s
            // wait lets Load fill the popup before the button is pressed, and afterwards the
            // friend list is still [2].
            game.State().FriendsLimit = 1;
            game.LoginAs("alice", "alice123");
            var pop = Core.notify.Show(NotifyType.ProfilePopup) as PlayerProfilePopup;
            pop.Load(4, false);
            game.Wait(1);
            game.Press(pop.addFriendButton);
            Assert.Equal(new[] { 2 }, game.State().Find("alice").friends);
            Assert.False(pop.addFriendButton.interactable || pop.removeFriendButton.isActiveAndEnabled);
        }
    }
}
