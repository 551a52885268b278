// The engine player's scene table, continued: the Home tournaments screen (current and past lists,
// standings, join with its password panel, create with the date and hour pickers, credits prompts)
// and the TourLobby scene (bracket, bar, chat, prize popup).
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the tournaments screen in a fixed order. First the screen and its labels, then the
    /// row templates, then the action buttons, then the standings, join and create panels, and last
    /// the password panel. The row templates must exist before any list refers to them, and each
    /// panel builder returns its panel already hidden. This body implements the HomeTournaments
    /// declaration that Home calls.
    /// </summary>
    static partial void HomeTournaments(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        // The screen is registered as ScreenTypes.Tournament with title key "tournament". It is
        // given the same header and bottom objects that Home passes to every screen, so all Home
        // screens point at one shared header and bottom menu.
        var s = HomeScreen<TournamentsScreen>("TournamentsScreen", home.transform, ScreenTypes.Tournament, "tournament", header, bottom);
        s.gameObject.AddComponent<EnableAllButtons>();
        var t = s.transform;
        s.Clock = Label("Clock", t, "");
        (s.Column1, s.Column2, s.Column3, s.Column4) = (Label("Column1", t, ""), Label("Column2", t, ""), Label("Column3", t, ""), Label("Column4", t, ""));
        var rows = Prefabs(canvas);     // row templates out of the screen's EnableAllButtons, as prefab assets are
        // TourRows makes the GenericList and returns its TournamentListItem template through the
        // out parameter. That is how the row-specific fields below can be filled on r. The
        // template sits under the inactive rows holder, so it stays inactive itself.
        s.tournamentList = TourRows("Tournaments", t, rows, out TournamentListItem row);
        var r = row.transform;
        row.Icon = Add<Image>("Signed", r);
        (row.TournamentName, row.Start, row.Entrance, row.Prize) = (Label("Name", r, ""), Label("Start", r, ""), Label("Entrance", r, ""), Label("Prize", r, ""));
        // Panel defaults to active, so the rewards panel starts visible inside the template. The
        // three prize images hang under it.
        row.rewardPanel = Panel("Rewards", r);
        (row.prizeHolder1, row.prizeHolder2, row.prizeHolder3) = (Add<Image>("Prize1", row.rewardPanel.transform), Add<Image>("Prize2", row.rewardPanel.transform), Add<Image>("Prize3", row.rewardPanel.transform));
        // The past-tournament row does not go through TourRows, so no GenericList or holder is
        // made for it. It is only a second template placed in the same inactive rows holder, with
        // Image and Button added before the item component.
        var past = Add<TournamentPastListItem>("PastRow", rows, typeof(Image), typeof(Button));
        var p = past.transform;
        (past.TournamentName, past.Start, past.Prize, past.Winner) = (Label("Name", p, ""), Label("Start", p, ""), Label("Prize", p, ""), Label("Winner", p, ""));
        (s.ListItem, s.PastListItem) = (r, p);
        s.SeeTournamentButton = Btn("SwapButton", t, "See past tournaments", s.SwapList);
        s.SeeButton = Btn("StandingsButton", t, "Standings", s.OpenTournamentsDetail);
        // The Details button's return value is dropped. Its only link to the screen is the click
        // listener added here.
        Btn("DetailsButton", t, "Details / join", s.OpenJoinPanel);
        s.CreateButton = Btn("CreateButton", t, "Create", s.OpenCreatePanel);
        s.detailsPanel = Standings(t, s);
        // The rows holder is passed on so that the registered-players template lands in the same
        // inactive holder as the tournament rows.
        s.joinPanel = JoinPanel(t, s, rows);
        s.createPanel = CreatePanel(t, s);
        // The chained assignment stores one hidden TournamentLoginController in both the local
        // login and s.tourLoginPanel. Its Image is added before the controller.
        var login = s.tourLoginPanel = Hidden(Add<TournamentLoginController>("PasswordPanel", t, typeof(Image)));
        Label("Title", login.transform, "Password");
        login.password = Field("Password", login.transform);
        // OK and Cancel call handlers on the screen s, not on the login controller. The controller
        // itself gets only its password field.
        Btn("OkButton", login.transform, "OK", s.OnTourLoginPanelOkClick_handler);
        Btn("CancelButton", login.transform, "Cancel", s.OnTourLoginPanelCancelClick_handler);
    }

    /// <summary>
    /// Creates a GenericList named name under parent, with a "Holder" child whose
    /// VerticalLayoutGroup stacks the rows. It also creates a row template of type T named name +
    /// "Row" under templates, with Image and Button added first. For example, "Players" gives the
    /// list "Players" and the template "PlayersRow". Callers pass an inactive Prefabs holder as
    /// templates, so the template never wakes; only its copies do.
    /// </summary>
    static GenericList TourRows<T>(string name, Transform parent, Transform templates, out T row) where T : Component
    {
        var list = Add<GenericList>(name, parent);
        list.ListHolder = Obj("Holder", list.transform, typeof(VerticalLayoutGroup)).transform;
        row = Add<T>(name + "Row", templates, typeof(Image), typeof(Button));
        list.ListItem = row.transform;
        return list;
    }

    /// <summary>
    /// Builds the hidden standings panel. It has exactly eight place entries, and the Close button
    /// is wired to the screen.
    /// </summary>
    static Aldetra.SeeTournamentPanel Standings(Transform parent, TournamentsScreen s)
    {
        var d = Hidden(Add<Aldetra.SeeTournamentPanel>("StandingsPanel", parent, typeof(Image), typeof(EnableAllButtons)));
        var t = d.transform;
        (d.TournamentName, d.StartsIn, d.Entrance) = (Label("Name", t, ""), Label("Start", t, ""), Label("Entrance", t, ""));
        d.UserDetail = new TournamentDetailItem[8];
        // Index i runs from 0 to 7 and each name uses i + 1, so UserDetail[0] is "Place1" and
        // UserDetail[7] is "Place8". The array length and the loop bound are both fixed at eight.
        for (int i = 0; i < 8; i++)
        {
            var item = d.UserDetail[i] = Add<TournamentDetailItem>("Place" + (i + 1), t);
            var it = item.transform;
            (item.TopPosition, item.Flag, item.Team, item.Prize) = (Label("Pos", it, ""), Add<Image>("Flag", it), Label("Team", it, ""), Label("Prize", it, ""));
        }
        Btn("CloseButton", t, "Close", s.CloseTournamentsDetail);
        return d;
    }

    /// <summary>
    /// Each caller gets its own hidden prompt, one for the join panel and one for the create panel.
    /// Its Cancel button is stored in the field with no listener attached here.
    /// </summary>
    static CreditsPopUp CreditsPrompt(Transform parent)
    {
        var c = Hidden(Add<CreditsPopUp>("CreditsPopUp", parent, typeof(Image)));
        Label("Text", c.transform, "Not enough credits. Buy more in the store.");
        c.CancelButton = Btn("CancelButton", c.transform, "Cancel");
        return c;
    }

    static JoinTournamentPanel JoinPanel(Transform parent, TournamentsScreen s, Transform rows)
    {
        var j = Hidden(Add<JoinTournamentPanel>("JoinPanel", parent, typeof(Image), typeof(EnableAllButtons)));
        var t = j.transform;
        (j.TournamentName, j.StartDate, j.Entrance) = (Label("Name", t, ""), Label("Start", t, ""), Label("Entrance", t, ""));
        // Both the Loading and the Prizes panels start active, because Panel defaults to active.
        j.loadingRewards = Panel("Loading", t);
        j.prizeListHolder = Panel("Prizes", t);
        var pt = j.prizeListHolder.transform;
        (j.PrizeMoney1, j.PrizeMoney2, j.PrizeMoney3) = (Label("Prize1", pt, ""), Label("Prize2", pt, ""), Label("Prize3", pt, ""));
        j.rewardsListHolder = Panel("Rewards", t);
        j.reward = new GameObject[3];
        // The reward array must be filled first, because the three image and description pairs
        // below are taken from reward[0], reward[1] and reward[2] by index.
        for (int i = 0; i < 3; i++) j.reward[i] = Panel("Reward" + (i + 1), j.rewardsListHolder.transform);
        (j.rewardImage1, j.rewardDescription1) = (Add<Image>("Image", j.reward[0].transform), Label("Text", j.reward[0].transform, ""));
        (j.rewardImage2, j.rewardDescription2) = (Add<Image>("Image", j.reward[1].transform), Label("Text", j.reward[1].transform, ""));
        (j.rewardImage3, j.rewardDescription3) = (Add<Image>("Image", j.reward[2].transform), Label("Text", j.reward[2].transform, ""));
        // The previous and next buttons are children of rewardsListHolder, so they show and hide
        // with that panel.
        Btn("PrevRewardButton", j.rewardsListHolder.transform, "<", j.OnPreviousReward);
        Btn("NextRewardButton", j.rewardsListHolder.transform, ">", j.OnNextReward);
        j.tableHeader0 = Label("PlayersTitle", t, "Registered players");
        // The registered-players template reuses the shared rows holder. Its fields map onto
        // children named Club, Division and Ranking.
        j.RegisteredPlayersList = TourRows("Players", t, rows, out RegisteredTeamListItem row);
        (row.TeamName, row.Division, row.Position) = (Label("Club", row.transform, ""), Label("Division", row.transform, ""), Label("Ranking", row.transform, ""));
        // JoinButton gets no listener here; only the field holds it.
        j.JoinButton = Btn("JoinButton", t, "Join");
        // The credits prompt is created after the join controls, so it is a later sibling and
        // draws on top of them when shown.
        j.CreditsPanel = CreditsPrompt(t);
        Btn("CloseButton", t, "Close", s.CloseJoinPanel);
        return j;
    }

    /// <summary>A spin picker: n copies of a Text template under its Content, a step apart.</summary>
    static SpinInput Spin(string name, Transform parent)
    {
        // Content is the child the picker's items go under. The item template is a Text inside the
        // spin's own inactive Prefabs holder. ItemStep is set to 40.
        var spin = Add<SpinInput>(name, parent);
        spin.Content = (RectTransform)Obj("Content", spin.transform).transform;
        spin.ChildElementType = Label("Item", Prefabs(spin.transform), "").transform;
        spin.ItemStep = 40;
        return spin;
    }

    /// <summary>
    /// Builds the hidden create panel: fields, pickers, the participant dropdown, the password pair
    /// and a credits prompt, with the date and hour panels last so that they draw over the rest.
    /// </summary>
    static CreateTournamentPanel CreatePanel(Transform parent, TournamentsScreen s)
    {
        var c = Hidden(Add<CreateTournamentPanel>("CreatePanel", parent, typeof(Image), typeof(EnableAllButtons)));
        var t = c.transform;
        c.tournamentName = LabeledField("Name", t, "Name");
        // The 50-5000 range appears only in the caption. This builder sets no limit on the field.
        c.tournamentBuyIn = LabeledField("BuyIn", t, "Entrance (50-5000)");
        c.tournamentDay = Label("Day", t, "");
        Btn("DateButton", t, "Date", c.OpenDatePanel);
        c.tournamentHour = Label("Hour", t, "");
        Btn("HourButton", t, "Hour", c.OpenHourPanel);
        c.tournamentParticipantsLimit = Check("Limit", t, "Limit the players");
        // The allowed sizes 4, 8, 16 and 32 are stored as data. The Dropdown below is created with
        // no options.
        c.NumParticipants = new[] { 4, 8, 16, 32 };
        // Participants and tournamentMaxParticipants are the same Dropdown component.
        c.Participants = c.tournamentMaxParticipants = Add<Dropdown>("MaxPlayers", t, typeof(Image));
        c.PasswordLabel = ErrLabel("PasswordLabel", t, "Password (optional)");
        // inputPass and tournamentPassword name one InputField. The confirm field is reachable
        // only through inputPassConfirm.
        c.inputPass = c.tournamentPassword = Field("Password", t);
        c.PasswordLabel2 = ErrLabel("PasswordLabel2", t, "Repeat password");
        c.inputPassConfirm = Field("PasswordConfirm", t);
        c.CreateButton = Btn("CreateButton", t, "Create", c.CreateTournament);
        Btn("CloseButton", t, "Close", s.CloseCreatePanel);
        c.CreditsPanel = CreditsPrompt(t);

        // The date panel holds three spin pickers, each with its own template holder. DefineButton
        // has no listener; only Close is wired, to the create panel's CloseDatePanel.
        var date = c.DatePanel = Hidden(Add<InputDatePanel>("DatePanel", t, typeof(Image)));
        (date.DayInput, date.MonthInput, date.YearInput) = (Spin("Day", date.transform), Spin("Month", date.transform), Spin("Year", date.transform));
        date.DefineButton = Btn("DefineButton", date.transform, "OK");
        Btn("CloseButton", date.transform, "Close", c.CloseDatePanel);
        // The hour panel is built like the date panel, with two pickers, an unwired DefineButton
        // and Close going to CloseHourPanel.
        var hour = c.HourPanel = Hidden(Add<InputHourPanel>("HourPanel", t, typeof(Image)));
        (hour.HourInput, hour.MinuteInput) = (Spin("Hour", hour.transform), Spin("Minute", hour.transform));
        hour.DefineButton = Btn("DefineButton", hour.transform, "OK");
        Btn("CloseButton", hour.transform, "Close", c.CloseHourPanel);
        return c;
    }

    // ---- TourLobby: one running tournament ----------------------------------------------------

    static void TourLobby()
    {
        // SceneCanvas first adds the CoreChecker root, then the Canvas. The lobby controller goes
        // under that canvas with EnableAllButtons added before it.
        var lobby = Add<TourLobbyController>("TourLobby", SceneCanvas(), typeof(EnableAllButtons));
        var t = lobby.transform;
        lobby.title = Label("Title", t, "");
        lobby.statusText = Label("Status", t, "Waiting for the tournament to start");
        // Hidden is generic, so it returns the Text itself and the field assignment works in one
        // line.
        lobby.debugText = Hidden(Label("Debug", t, ""));       // optional in the code; off, as in a release scene
        var bar = lobby.bar = Add<TourBar>("TourBar", t);
        // The bar's image field takes the RectTransform of its Image, not the Image component.
        bar.image = Add<Image>("Bar", bar.transform).rectTransform;
        bar.BarText = Label("Text", bar.transform, "");

        // tourParent is the Bracket's own transform, sized 1600 by 800. tableContent is a separate
        // child named Content.
        var table = lobby.tableController = Add<TourTableController>("Bracket", t);
        table.tourParent = (RectTransform)table.transform;
        table.tourParent.sizeDelta = new Vector2(1600, 800);
        table.tableContent = (RectTransform)Obj("Content", table.transform).transform;
        table.linecolor = Color.white;
        // The game card template sits in an inactive Prefabs holder under the bracket. It is sized
        // 400 by 120 and has Image added before TourGameView.
        var game = Add<TourGameView>("Game", Prefabs(table.transform), typeof(Image));
        ((RectTransform)game.transform).sizeDelta = new Vector2(400, 120);
        var g = game.transform;
        (game.club1, game.score1, game.flag1) = (Label("Club1", g, ""), Label("Score1", g, ""), Add<Image>("Flag1", g));
        (game.club2, game.score2, game.flag2) = (Label("Club2", g, ""), Label("Score2", g, ""), Add<Image>("Flag2", g));
        (game.scoreBg1, game.scoreBg2) = (Add<Image>("ScoreBg1", g).transform, Add<Image>("ScoreBg2", g).transform);
        (game.wincolor, game.loseColor, game.gameColor) = (Color.green, Color.red, Color.white);
        // tourGamePrefab holds the template's transform g, not the TourGameView component.
        table.tourGamePrefab = g;

        var chat = lobby.chatBox = Add<ChatBox>("Chat", t);
        // tourChat is set to true. The Send button is stored with no listener.
        chat.tourChat = true;
        chat.history = Label("History", chat.transform, "");
        chat.input = Field("Input", chat.transform);
        chat.sendBut = Btn("SendButton", chat.transform, "Send");

        // The end popup is built active, with its Image added first.
        var end = lobby.tourEndPopup = Add<TourEndPopup>("TourEndPopup", t, typeof(Image));
        var e = end.transform;
        (end.posText, end.prizeText, end.prizeImage) = (Label("Position", e, ""), Label("Prize", e, ""), Add<Image>("PrizeImage", e));
        // Each array gets three new 2 by 2 blank sprites, named prize1 to prize3 and position1 to
        // position3.
        end.prizesSprites = new[] { Blank("prize1"), Blank("prize2"), Blank("prize3") };
        end.positionSprites = new[] { Blank("position1"), Blank("position2"), Blank("position3") };
        // Passing false makes the reward panel, with its two images, start inactive.
        end.rewardPanel = Panel("Reward", e, false);
        (end.rewardImg, end.positionImg) = (Add<Image>("RewardImage", end.rewardPanel.transform), Add<Image>("PositionImage", end.rewardPanel.transform));
        // The lambda captures end, so a click calls Hide on this popup instance.
        Btn("CloseButton", e, "OK", () => end.Hide());

        Btn("ExitButton", t, "Quit tournament", lobby.ExitTourClick);
        Btn("StoreButton", t, "Store", lobby.GoToStore);
    }
}
