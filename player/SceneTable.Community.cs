// The engine player's scene table, continued: the Home scene's profile and community screens
// (ProfileScreen with its logo picker, CommunityScreen with inbox, friends, question form and the
// message popup), the unread-mail badge in the header and the other player's profile popup. The list
// and tab blocks here are used by other areas' tables too.
using System;
using AldeTra;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The unread-mail badge is made first, an Image holding a Count text that starts at 0, because
    /// BuildCommunity receives it and stores it in the community screen, so the screen and the
    /// header share one indicator.
    /// </summary>
    static partial void HomeCommunity(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        var badge = Add<MessagesIndicator>("MessagesIndicator", header.transform);
        badge.text = Label("Count", Add<Image>("Badge", badge.transform).transform, "0");
        BuildProfile(home, header, bottom);
        BuildCommunity(home, header, bottom, badge);
    }

    /// <summary>A GenericList whose rows are copies of an inactive T template (its Text and Image
    /// fields are filled in by the engine stand-in as child objects). The template sits at the
    /// root, out of the screen's EnableAllButtons, as a prefab asset would.</summary>
    static GenericList RowList<T>(string name, Transform parent, out T row) where T : Component
    {
        // The rows stack in the Holder's VerticalLayoutGroup. The loop climbs parents until one
        // has none, and the template is placed under Prefabs of that topmost transform. It is
        // named after the list, so "Messages" gives "MessagesRow".
        var list = Add<GenericList>(name, parent);
        list.ListHolder = Obj("Holder", list.transform, typeof(VerticalLayoutGroup)).transform;
        var root = parent;
        while (root.parent != null) root = root.parent;
        row = Add<T>(name + "Row", Prefabs(root), typeof(Image), typeof(Button));
        list.ListItem = row.transform;
        return list;
    }

    /// <summary>A two-state tab (0 on, 1 off) with its caption.</summary>
    static StateButton StateTab(string name, Transform parent, string caption)
    {
        // State 0 sets white text and state 1 mid grey, 0.5 on each channel; the tab also gets an
        // Image and a Button.
        var tab = Add<StateButton>(name, parent, typeof(Image), typeof(Button));
        Label("Text", tab.transform, caption);
        tab.states = new[] { new StateButton.State { textColor = Color.white }, new StateButton.State { textColor = new Color(0.5f, 0.5f, 0.5f) } };
        return tab;
    }

    /// <summary>
    /// The caption Text, named after the field plus "Label", is added first, so it comes before the
    /// field among the parent's children.
    /// </summary>
    static InputField LabeledField(string name, Transform parent, string caption)
    {
        Label(name + "Label", parent, caption);
        return Field(name, parent);
    }

    /// <summary>Another player's profile popup (J37): captioned friend and challenge buttons and
    /// five stars; its texts and images are filled in by the engine stand-in.</summary>
    static PlayerProfilePopup ProfilePopup(PlayerProfilePopup p)
    {
        // The three buttons get captions but no listeners here, and the same p is returned.
        p.addFriendButton = Btn("AddFriendButton", p.transform, "Add friend");
        p.removeFriendButton = Btn("RemoveFriendButton", p.transform, "Remove friend");
        p.challengeButton = Btn("ChallengeButton", p.transform, "Challenge");
        p.stars = ClubStars(p.transform, 5);
        return p;
    }

    static void BuildProfile(HomeController home, GameObject header, GameObject bottom)
    {
        // The profile screen gets EnableAllButtons; each input below follows its ErrLabel caption,
        // and the screen stores both the caption and the input.
        var p = HomeScreen<ProfileScreen>("ProfileScreen", home.transform, ScreenTypes.Profile, "profile", header, bottom);
        p.gameObject.AddComponent<EnableAllButtons>();
        var t = p.transform;
        p.UsernameLabel = ErrLabel("NameLabel", t, "Coach name");
        p.inputName = Field("Name", t);
        p.ClubNameLabel = ErrLabel("ClubNameLabel", t, "Club name");
        p.inputClubName = Field("ClubName", t);
        p.EmailLabel = ErrLabel("EmailLabel", t, "E-mail");
        p.inputEmail = Field("Email", t);
        p.PasswordLabel = ErrLabel("PasswordLabel", t, "New password");
        p.inputPass = Field("Password", t);
        p.PasswordLabel2 = ErrLabel("PasswordLabel2", t, "Repeat password");
        p.inputPassConfirm = Field("PasswordConfirm", t);
        p.CountryLabel = ErrLabel("CountryLabel", t, "Country");
        // Country is a CountrySelector built with an Image and a Dropdown rather than a text
        // field.
        p.inputCountry = Add<CountrySelector>("Country", t, typeof(Image), typeof(Dropdown));
        p.BioLabel = ErrLabel("BioLabel", t, "Biography");
        p.inputMessage = Field("Biography", t);
        p.logo = Add<Image>("Logo", t);
        // Logo and keeper changes, Save, Exit, Delete account and Logout all call the screen's own
        // click handlers.
        Btn("LogoButton", t, "Change logo", p.OnLogoButtonClick);
        p.keeperText = Label("Keeper", t, "");
        p.userKeeperViewer = Add<GKAction>("KeeperViewer", t);
        Btn("KeeperButton", t, "Goalkeeper", p.OnKeeperButtonClick);
        Btn("SaveButton", t, "Save", p.OnSaveButtonClick);
        Btn("ExitButton", t, "Exit", p.OnExitButtonClick);
        Btn("DeleteButton", t, "Delete account", p.OnDeleteButtonClick);
        Btn("LogoutButton", t, "Logout", p.OnLogoutButtonClick);

        // The logo picker starts hidden, with two page images, a page text and four buttons that
        // get no listeners here.
        var logos = p.logoPopup = Hidden(Add<PopUpLogoSelector>("LogoPopup", t, typeof(Image)));
        var lt = logos.transform;
        logos.titleText = Label("Title", lt, "Logo");
        logos.page1 = Add<Image>("Page1", lt);
        logos.page2 = Add<Image>("Page2", lt);
        logos.pageText = Label("PageText", lt, "");
        logos.prevButton = Btn("PrevButton", lt, "<");
        logos.nextButton = Btn("NextButton", lt, ">");
        logos.confirmarButton = Btn("ConfirmButton", lt, "OK");
        logos.closeButton = Btn("CloseButton", lt, "Close");
    }

    static void BuildCommunity(HomeController home, GameObject header, GameObject bottom, MessagesIndicator badge)
    {
        // The screen has three StateTabs, each with a content panel; inbox and friends also get a
        // bottom panel of controls.
        var c = HomeScreen<CommunityScreen>("CommunityScreen", home.transform, ScreenTypes.Community, "community", header, bottom);
        c.gameObject.AddComponent<EnableAllButtons>();
        var t = c.transform;
        c.messagesIndicator = badge;
        c.tabInbox = StateTab("InboxTab", t, "Inbox");
        c.tabFriends = StateTab("FriendsTab", t, "Friends");
        c.tabCreateQuestion = StateTab("QuestionTab", t, "Suggest a question");

        c.inboxContent = Panel("Inbox", t);
        // Message rows use white for Normal and (1, 0.85, 0) for Highlight, which differs from
        // ClubGold only in the blue channel.
        c.messageList = RowList("Messages", c.inboxContent.transform, out MessageListItem mail);
        mail.Normal = Color.white;
        mail.Highlight = new Color(1f, 0.85f, 0f);
        c.inboxbottom = Panel("InboxButtons", t);
        var ib = c.inboxbottom.transform;
        // The four inbox actions call the screen's handlers.
        Btn("SeeButton", ib, "Open", c.OnSeeButton);
        Btn("ReplyButton", ib, "Reply", c.OnRespondButton);
        Btn("NotReadButton", ib, "Mark unread", c.OnNotReadButton);
        Btn("ProfileButton", ib, "View profile", c.OnViewProfileButton);

        c.friendsContent = Panel("Friends", t);
        c.friendsList = RowList("FriendList", c.friendsContent.transform, out FriendsListItem friend);
        // The contact button is added to the friend row template, so every copied row has its own
        // Message button.
        friend.contactButton = Btn("ContactButton", friend.transform, "Message");
        c.friendsBottom = Panel("FriendsButtons", t);
        // Friends are searched through a captioned field in the friends bottom panel.
        c.searchFriend = LabeledField("Search", c.friendsBottom.transform, "Search club");

        c.createQuestionContent = Panel("CreateQuestion", t);
        // The question form holds six captioned fields, the question, the right answer, three
        // wrong answers and a level captioned 1 to 3, plus a Send button without a listener here.
        var q = Add<CreateQuestionForm>("Form", c.createQuestionContent.transform);
        var qt = q.transform;
        q.question = LabeledField("Question", qt, "Question");
        q.answer = LabeledField("Answer", qt, "Right answer");
        q.option1 = LabeledField("Option1", qt, "Wrong answer 1");
        q.option2 = LabeledField("Option2", qt, "Wrong answer 2");
        q.option3 = LabeledField("Option3", qt, "Wrong answer 3");
        q.level = LabeledField("Level", qt, "Level (1-3)");
        q.sendButton = Btn("SendButton", qt, "Send");

        // The message popup starts hidden with an Image and EnableAllButtons; it has a title, an
        // info text, subject and message fields, and Send and Close buttons without listeners
        // here. The report popup of the help screen is laid out the same way.
        var pop = c.messagePopUp = Hidden(Add<SendMessagePopup>("MessagePopup", t, typeof(Image), typeof(EnableAllButtons)));
        var pt = pop.transform;
        pop.Title = Label("Title", pt, "");
        pop.messageHolder = Label("Info", pt, "");
        pop.Subject = LabeledField("Subject", pt, "Subject");
        pop.Message = LabeledField("Message", pt, "Message");
        pop.SendButton = Btn("SendButton", pt, "Send");
        pop.okButton = Btn("CloseButton", pt, "Close");
    }
}
