// The engine player's scene table, continued: the Lobby scene (online clubs, search, invitations)
// and the Game scene (the match view with its popups, question, timer bar, result dots, keeper,
// side choosers, power-up buttons and chat boxes, over the home club's stadium). The pieces the
// Train scene shares (stadium, bar, dots, question, attack chooser) are built here too.
using System;
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Lobby()
    {
        // The lobby sits directly on the scene canvas with EnableAllButtons; each opponent row
        // template carries Club and Division texts and a Flag image.
        var lobby = Add<LobbyController>("Lobby", SceneCanvas(), typeof(EnableAllButtons));
        var t = lobby.transform;
        Translated("Title", t, "league_game");
        lobby.usersList = RowList("Users", t, out OpponentListItem row);
        row.Title = Label("Club", row.transform, "");
        row.Division = Label("Division", row.transform, "");
        row.Flag = Add<Image>("Flag", row.transform);
        // Find an opponent and Back call the lobby's handlers.
        Btn("SearchButton", t, "Find an opponent", lobby.OnLeagueGameButtonClick);
        Btn("CloseButton", t, "Back", lobby.OnCloseClick);
    }

    static void Game()
    {
        var canvas = SceneCanvas();
        // The stadium is added first, so in the Canvas it is an earlier sibling of the game view
        // and draws beneath it.
        Stadium(canvas);
        var view = Add<GameView>("GameView", canvas);
        var t = view.transform;
        view.GameTitle = Label("Title", t, "");
        // Home and away are built alike: a logo, a team name, a shoes preview and a row of five
        // result dots each.
        view.logo1 = Add<Image>("Logo1", t);
        view.team1 = Label("Team1", t, "");
        view.shoe1_img = Add<ImagePreviewer>("Shoes1", t, typeof(Image));
        view.dots1 = Dots("Dots1", t);
        view.Score = Label("Score", t, "0 : 0");
        view.logo2 = Add<Image>("Logo2", t);
        view.team2 = Label("Team2", t, "");
        view.shoe2_img = Add<ImagePreviewer>("Shoes2", t, typeof(Image));
        view.dots2 = Dots("Dots2", t);
        view.Bar = TimeBar(t);
        view.extraTime = Label("ExtraTime", t, "Extra time");
        // The extra time label plays a TransitionIn.
        view.extraTime.gameObject.AddComponent<TransitionIn>();
        view.keeper = Add<GKAction>("Keeper", t);
        // Each attack button hands its "side,level" string to GetNewQuestion, so the "left,3"
        // button calls GetNewQuestion("left,3").
        view.AttackSideChooser = AttackChooser(t, view.GetNewQuestion);
        var defense = Panel("DefenseSideChooser", t).transform;
        // A foreach variable is fresh in each pass, so each of the three defense buttons calls
        // ChoseDefense with its own side.
        foreach (string side in new[] { "Left", "Center", "Right" }) Btn(side, defense, side, () => view.ChoseDefense(side));
        view.DefenseSideChooser = defense.gameObject;
        view.QuestionsView = Question(t);
        (view.addonButton = Btn("JokerButton", t, "Joker")).interactable = false;
        (view.changeQuestionButton = Btn("ReplaceButton", t, "Replace question")).interactable = false;
        view.addonsText = Label("Addons", t, "");
        view.vuvuzelaPanel = Panel("VuvuzelaPanel", t, false);
        view.dogPanel = Panel("DogPanel", t, false);
        // Home and away each get a predefined chat box.
        view.preDefChatHome = Chat("ChatHome", t);
        view.preDefChatAway = Chat("ChatAway", t);
        // Forfeit calls the view's CancelGame.
        Btn("CancelButton", t, "Forfeit", view.CancelGame);

        // The intro popup gets the shared fields with a plain Title label. The end popup gets the
        // same fields through StartPopup, which the constraint allows only because GameEndPopup
        // derives from GameStartPopup, and its title is translated from "game_end".
        view.gameStartPopup = StartPopup(Add<GameStartPopup>("GameStartPopup", t, typeof(Image)));
        var end = StartPopup(Add<GameEndPopup>("GameEndPopup", t, typeof(Image)), "game_end");
        var e = end.transform;
        end.score = Label("Score", e, "");
        // The status text starts with the "game_canceled" translation; positive is green and
        // negative red.
        end.statusText = Translated("Status", e, "game_canceled").GetComponent<Text>();
        end.timerText = Label("Timer", e, "");
        end.positive = Color.green;
        end.negative = Color.red;
        // The end popup has two pages: Questions calls ShowQuestions and Result calls ShowHome to
        // switch between them, while Continue calls ExitGame.
        end.homePage = Panel("HomePage", e);
        end.questionsPage = Panel("QuestionsPage", e);
        // As in the news tabs, the questions list holder gets an Image and a TransitionIn; each
        // question row template carries Number, Level, Question, Answer and Correct texts.
        end.questionsList = RowList("Questions", end.questionsPage.transform, out QuestionListItem q);
        end.questionsList.ListHolder.gameObject.AddComponent<Image>();
        end.questionsList.ListHolder.gameObject.AddComponent<TransitionIn>();
        var qt = q.transform;
        (q.number, q.level, q.question) = (Label("Number", qt, ""), Label("Level", qt, ""), Label("Question", qt, ""));
        (q.answer, q.correct) = (Label("Answer", qt, ""), Label("Correct", qt, ""));
        end.questionButton = Btn("QuestionsButton", e, "Questions", end.ShowQuestions);
        end.statsButton = Btn("StatsButton", e, "Result", end.ShowHome);
        Btn("ExitButton", e, "Continue", end.ExitGame);
        view.gameEndPopup = end;

        // The GameController is added last, once the whole view exists, and is given that view.
        Add<GameController>("GameController", canvas).view = view;
    }

    /// <summary>The intro popup's fields (the end popup shows them too, under a fixed title).</summary>
    static T StartPopup<T>(T p, string titleKey = null) where T : GameStartPopup
    {
        var t = p.transform;
        // With titleKey null the title is a plain Label; otherwise it is the Text on the
        // translated object. Both teams then get a logo, a name and a points text, and a
        // spectators text follows.
        p.title = titleKey == null ? Label("Title", t, "") : Translated("Title", t, titleKey).GetComponent<Text>();
        (p.logo1, p.teamName1, p.team1Points) = (Add<Image>("Logo1", t), Label("Team1", t, ""), Label("Team1Points", t, ""));
        (p.logo2, p.teamName2, p.team2Points) = (Add<Image>("Logo2", t), Label("Team2", t, ""), Label("Team2Points", t, ""));
        p.spectators = Label("Spectators", t, "");
        return p;
    }

    /// <summary>The home club's stadium: a background per stadium level, crowd, nets, sponsor boards.</summary>
    static void Stadium(Transform canvas)
    {
        var s = Add<StadiumController>("Stadium", canvas);
        var t = s.transform;
        // Five backgrounds, stadium1 to stadium5; children are added background first, then
        // crowds, nets and the two sponsor boards, so later ones draw over earlier ones.
        s.StadiumBackgrounds = new[] { Blank("stadium1"), Blank("stadium2"), Blank("stadium3"), Blank("stadium4"), Blank("stadium5") };
        s.Stadium = Add<Image>("Background", t);
        (s.PeopleBottom, s.PeopleTop) = (Add<Image>("PeopleBottom", t), Add<Image>("PeopleTop", t));
        (s.BottomNet, s.TopNet) = (Add<Image>("BottomNet", t), Add<Image>("TopNet", t));
        Add<UserSponsor>("SponsorLeft", t, typeof(Image));
        Add<UserSponsor>("SponsorRight", t, typeof(Image));
    }

    /// <summary>The timer and result bar: its fill image child "Bar" and its text.</summary>
    static GameBar TimeBar(Transform parent)
    {
        var bar = Add<GameBar>("GameBar", parent);
        // The fill image child is sized 400 by 20, and one Text serves as both BarText and
        // percentValueText.
        bar.image = Add<Image>("Bar", bar.transform).rectTransform;
        bar.image.sizeDelta = new Vector2(400, 20);
        bar.BarText = bar.percentValueText = Label("Text", bar.transform, "");     // GameBar clears percentValueText
        return bar;
    }

    /// <summary>A row of five result dots.</summary>
    static DotsView Dots(string name, Transform parent)
    {
        var dots = Add<DotsView>(name, parent);
        // Dots are named Dot1 to Dot5.
        for (int i = 1; i <= 5; i++) Add<Image>("Dot" + i, dots.transform);
        return dots;
    }

    /// <summary>The question (a graphic with its text) and four answer buttons.</summary>
    static QuestionView Question(Transform parent)
    {
        var q = Add<QuestionView>("QuestionView", parent);
        // The question image carries its text as a child Label.
        q.question = Add<Image>("Question", q.transform);
        Label("Text", q.question.transform, "");
        q.answers = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // The copy gives each answer its own number, so Answer3 calls OnClick(2); capturing i
            // directly would pass 4 from every button.
            int index = i;
            q.answers[i] = Btn("Answer" + (i + 1), q.transform, "", () => q.OnClick(index));
        }
        return q;
    }

    /// <summary>Where to shoot, "side,level": the centre low or high (1, 2), each side near low or
    /// high (3, 4) and far low or high (5, 6).</summary>
    static GameObject AttackChooser(Transform parent, Action<string> shoot)
    {
        var chooser = Panel("AttackSideChooser", parent).transform;
        foreach (string target in new[] { "center,1", "center,2", "left,3", "left,4", "left,5", "left,6", "right,3", "right,4", "right,5", "right,6" })
            Btn(target.Replace(",", ""), chooser, target, () => shoot(target));
        return chooser.gameObject;
    }

    /// <summary>A predefined chat box: its toggle, four message buttons and the two balloons.</summary>
    static GameObject Chat(string name, Transform parent)
    {
        // The chat box gets an anchor object, a balloon for each side and a Chat button that calls
        // ChangeMenuState.
        var box = Add<PredefinedChatBox>(name, parent);
        var t = box.transform;
        box.chatAnchor = Obj("Anchor", t);
        box.chatBallonSelf = Balloon("MyBalloon", t);
        box.chatBallonOpo = Balloon("OpponentBalloon", t);
        Btn("ChatButton", t, "Chat", box.ChangeMenuState);
        // Four message buttons, Message1 to Message4, each get a Text child and a chatBox field
        // pointing back at this box.
        box.chatButtons = new PredefinedChatButton[4];
        for (int i = 0; i < 4; i++)
        {
            var b = box.chatButtons[i] = Add<PredefinedChatButton>("Message" + (i + 1), t, typeof(Image), typeof(Button));
            Label("Text", b.transform, "");
            b.chatBox = box;
        }
        return box.gameObject;
    }

    static GameObject Balloon(string name, Transform parent)
    {
        // A balloon is a ChatBalloon over an Image, with its Text and two anchor objects,
        // AnchorDown and AnchorUp.
        var b = Add<ChatBalloon>(name, parent, typeof(Image));
        b.chatText = Label("Text", b.transform, "");
        b.anchorDown = Obj("AnchorDown", b.transform);
        b.anchorUp = Obj("AnchorUp", b.transform);
        return b.gameObject;
    }
}
