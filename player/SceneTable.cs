// The engine player's scene table. The project holds no scene files, so each builder makes what the
// loaded scene would hold: its root objects, their component types and names, the inspector values
// the code reads, the button wiring, and prefabs (templates under an inactive "Prefabs" object, as
// Instantiate copies them). Reference fields left null are filled by the engine stand-in.
using System;
using AldeTra;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Maps seven scene names to their builder methods in SceneManager.SceneTable.
    /// </summary>
    public static void Register()
    {
        var table = SceneManager.SceneTable;
        table["CoreSetup"] = CoreSetup;
        table["Intro"] = Intro;
        table["Home"] = Home;
        table["Lobby"] = Lobby;
        table["Game"] = Game;
        table["Train"] = Train;
        table["TourLobby"] = TourLobby;
    }

    // ---- building blocks ----------------------------------------------------------------------

    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        // new GameObject adds the object to the open scene as a root.
        var go = new GameObject(name);
        // Unity's bool conversion skips a null parent, so the object stays at the root. SetParent
        // with false keeps the object's local position, rotation and scale rather than its world
        // ones.
        if (parent) go.transform.SetParent(parent, false);
        // Components are added in the given order, which lets Add put required components ahead of
        // T.
        foreach (var c in components) go.AddComponent(c);
        return go;
    }

    /// <summary>New object with the listed components first, then T (as RequireComponent wants).</summary>
    public static T Add<T>(string name, Transform parent, params Type[] first) where T : Component
        => Obj(name, parent, first).AddComponent<T>();

    /// <summary>
    /// Deactivates the object and returns the same component, so a call can wrap creation inside a
    /// field assignment.
    /// </summary>
    public static T Hidden<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }

    /// <summary>
    /// A plain Image object whose active state defaults to true. Callers pass false for panels that
    /// start closed.
    /// </summary>
    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        var go = Obj(name, parent, typeof(Image));
        go.SetActive(active);
        return go;
    }

    /// <summary>An inactive holder: the templates under it stay asleep, their copies wake.</summary>
    public static Transform Prefabs(Transform parent) => Hidden(Obj("Prefabs", parent).transform);

    public static Text Label(string name, Transform parent, string text)
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Text is added before MultiLangText, and any extra components after it. For example, the Home
    /// title gets ScreenTitle on the same object.
    /// </summary>
    public static MultiLangText Translated(string name, Transform parent, string key, params Type[] more)
    {
        var t = Add<MultiLangText>(name, parent, typeof(Text));
        t.key = key;
        foreach (var c in more) t.gameObject.AddComponent(c);
        return t;
    }

    /// <summary>
    /// Image is added before Button. A null caption makes no Text child, while an empty string
    /// still makes one. The listener is added through AddListener, so it is a runtime listener
    /// rather than a persistent one.
    /// </summary>
    public static Button Btn(string name, Transform parent, string caption, UnityAction onClick = null)
    {
        var b = Add<Button>(name, parent, typeof(Image));
        if (caption != null) Label("Text", b.transform, caption);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// Image is added before InputField. No text or placeholder child is created.
    /// </summary>
    public static InputField Field(string name, Transform parent) => Add<InputField>(name, parent, typeof(Image));

    /// <summary>
    /// The caption goes on a child named "Label"; no checkmark child is made.
    /// </summary>
    public static Toggle Check(string name, Transform parent, string caption)
    {
        var t = Add<Toggle>(name, parent, typeof(Image));
        Label("Label", t.transform, caption);
        return t;
    }

    static ErrorLabel ErrLabel(string name, Transform parent, string text)
    {
        // ErrorLabel goes on the same object as the Text that Label made. Its ErrorColor is red.
        var e = Label(name, parent, text).gameObject.AddComponent<ErrorLabel>();
        e.ErrorColor = Color.red;
        return e;
    }

    /// <summary>A blank placeholder sprite, as the stand-in makes for sprite fields.</summary>
    public static Sprite Blank(string name)
    {
        // Every call makes a new 2 by 2 texture. The rect covers the whole texture and the pivot
        // is the center, (0.5, 0.5).
        var s = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Transform MakeCanvas(string name, Transform parent = null)
    {
        // Adding CanvasScaler also brings in the Canvas that CanvasScaler requires. The reference
        // resolution is 1920 by 1080, and with no parent the canvas is a root object.
        var scaler = Add<CanvasScaler>(name, parent);
        scaler.referenceResolution = new Vector2(1920, 1080);
        return scaler.transform;
    }

    /// <summary>The root of every scene but CoreSetup: a CoreChecker (a start without Core goes
    /// back to CoreSetup) and the Canvas.</summary>
    static Transform SceneCanvas()
    {
        // CoreChecker is a separate root object, made before the canvas rather than under it.
        Obj("CoreChecker", null, typeof(CoreChecker));
        return MakeCanvas("Canvas");
    }

    /// <summary>A NotifyController popup template: overlay Image on the root, message, buttons.</summary>
    static T PopupPrefab<T>(string name, Transform holder, NotifyType type, string ok, string cancel = null) where T : Popup
    {
        // Every template gets Image first, the given NotifyType and destroyOnHide. The Message
        // label is always made; a Header label is made only when a cancel caption is given. The
        // three type checks are independent, so a type that matches more than one gets the fields
        // from each block.
        var p = Add<T>(name, holder, typeof(Image));
        var t = p.transform;
        p.type = type;
        p.destroyOnHide = true;
        Text header = cancel != null ? Label("Header", t, "") : null;
        Text message = Label("Message", t, "");
        if (p is PopUpOk pk)
        {
            pk.messageHolder = message;
            pk.okButton = Btn("OkButton", t, ok ?? "OK");
            // With ok null, the button is still created with the caption "OK" and then hidden. For
            // example, PopUpNoButton gets a hidden "OK" button.
            if (ok == null) Hidden(pk.okButton); // the no-button popup
        }
        if (p is PopUpOkCancel pc)
        {
            pc.headerHolder = header;
            // The cancel button uses the cancel caption as given, with no listener; for example,
            // PopUpOkCancel gets "Cancel".
            pc.cancelButton = Btn("CancelButton", t, cancel);
        }
        if (p is PopUpError pe) pe.messageHolder = message;
        return p;
    }

    // ---- CoreSetup: Core and everything that lives as long as it --------------------------------

    static void CoreSetup()
    {
        // Core is a root object with StartScene set to "Intro". Everything below hangs under its
        // transform, so it shares Core's lifetime.
        var core = Add<Core>("Core", null);
        core.StartScene = "Intro";
        var root = core.transform;

        // MainController and the services it reaches through its fields and FindObjectOfType.
        var main = Add<MainController>("MainController", root);
        var mc = main.transform;
        main.player = Add<PlayerController>("PlayerController", mc);
        main.API = Add<ApiController>("ApiController", mc);
        main.ServerTime = Add<ServerTime>("ServerTime", mc);
        main.moss = Add<MossPQ>("MossPQ", mc);
        main.iap = Add<IapController>("IapController", mc);
        main.facebook = Add<FacebookController>("FacebookController", mc);
        // AudioManager sits directly under the root, not under MainController, with nBuffers set
        // to 4.
        Add<AudioManager>("AudioManager", root).nBuffers = 4;

        var canvas = MakeCanvas("Canvas", root);
        // The background's Image is added before TransitionOut. AutoStart is off, TransitionIn is
        // FadeOut, Time is 1.5f, and core.Background gets its GameObject.
        var bg = Add<TransitionOut>("Background", canvas, typeof(Image));
        bg.AutoStart = false;
        bg.TransitionIn = TransitionType.FadeOut;
        bg.Time = 1.5f;
        core.Background = bg.gameObject;

        var preloader = Add<PreloaderController>("Preloader", canvas);
        // Lens starts inactive and Spinner starts active. Core receives the whole preloader
        // object.
        preloader.lens = Panel("Lens", preloader.transform, false);
        preloader.preloaderAnim = Panel("Spinner", preloader.transform);
        core.preloaderAnim = preloader.gameObject;

        // The maintenance panel starts inactive. The Loading panel below starts hidden.
        core.maintenancePanel = Panel("MaintenancePanel", canvas, false);
        Label("Text", core.maintenancePanel.transform, "The server is under maintenance. Please come back later.");
        main.loading = Hidden(Add<Loading>("Loading", canvas));
        Label("Text", main.loading.transform, "Loading...");
        Add<VersionText>("VersionText", canvas, typeof(Text));

        var notify = Add<NotifyController>("Notify", canvas);
        // The tutorial and season-end popups are built under Notify itself, not among the
        // templates. The tutorial stays active, while SeasonEnd returns its popup hidden.
        notify.tutorialPopUp = Tutorial(notify.transform);
        notify.seasonEndPopup = SeasonEnd(notify.transform);

        // These templates go in an inactive holder under the root. popUpCancel is a PopUpOk whose
        // only button reads "Cancel", and popUpBuy passes "Buy" as its ok caption and "Cancel" as
        // its cancel caption.
        var prefabs = Prefabs(root);
        notify.popUpOk = PopupPrefab<PopUpOk>("PopUpOk", prefabs, NotifyType.Info, "OK");
        notify.popUpNoButton = PopupPrefab<PopUpOk>("PopUpNoButton", prefabs, NotifyType.InfoNoButton, null);
        notify.popUpCancel = PopupPrefab<PopUpOk>("PopUpCancel", prefabs, NotifyType.InfoCancel, "Cancel");
        notify.popUpOkCancel = PopupPrefab<PopUpOkCancel>("PopUpOkCancel", prefabs, NotifyType.Warning, "OK", "Cancel");
        notify.popUpBuy = PopupPrefab<PopUpBuy>("PopUpBuy", prefabs, NotifyType.BuyIncentivePopup, "Buy", "Cancel");
        notify.popUpError = PopupPrefab<PopUpError>("PopUpError", prefabs, NotifyType.Error, null);
        // The ProfilePopup template is first built by PopupPrefab with an "OK" button, then passed
        // through ProfilePopup before being stored.
        notify.profilePopup = ProfilePopup(PopupPrefab<PlayerProfilePopup>("ProfilePopup", prefabs, NotifyType.ProfilePopup, "OK"));
        AppInfoPanel();
    }

    /// <summary>The kiosk framework's app info with its socket settings and quit (J05). It is a root of
    /// its own, so it lives only while CoreSetup does (the start, or the maintenance screen); nothing
    /// in the code opens it, so its Init and Show(true) are called as inspector-wired buttons would.</summary>
    static void AppInfoPanel()
    {
        // AppInfo gets its own root canvas, "SystemUI", which is not under Core.
        var info = Add<AppInfo>("AppInfo", MakeCanvas("SystemUI"));
        var t = info.transform;
        info.UsesConfigPanel = true;
        info.Title = Label("Title", t, "");
        info.SubTitle = Label("SubTitle", t, "");
        // The buttons holder starts hidden. Settings, Quit and Close are created with no
        // listeners.
        var buttons = Hidden(Obj("Buttons", t).transform);
        info.ButtonsPanel = (RectTransform)buttons;
        info.SettingsButton = Btn("SettingsButton", buttons, "Settings");
        info.ShutDownButton = Btn("ShutDownButton", buttons, "Quit");
        info.CloseButton = Btn("CloseButton", buttons, "Close");
        var configs = Hidden(Add<ConfigsPanel>("ConfigsPanel", t));
        info.ConfigsPanel = (RectTransform)configs.transform;
        // The keys SettingInput shows; of these only KeepAliveTime is also taken back by SetData.
        foreach (string key in new[] { "ServerIp", "Port", "KeepAliveTime" })
        {
            // Each SettingInput is named after its key, has Image and InputField added first, and
            // is placed in the Sockets group.
            var input = Add<SettingInput>(key, configs.transform, typeof(Image), typeof(InputField));
            input.Group = SettingsGroup.Sockets;
            input.Key = key;
        }
        configs.SaveButton = Btn("SaveButton", configs.transform, "Save");
    }

    /// <summary>A two-page help popup (HelpPopup finds Title, Desc and Image on each page).</summary>
    public static T HelpPopupOf<T>(string name, Transform parent, string title) where T : HelpPopup
    {
        // Builds the popup with its title, page counter and two pages. The next, previous and
        // close buttons are created with no listeners.
        var help = Add<T>(name, parent, typeof(Image));
        var t = help.transform;
        help.titleText = Label("Title", t, title);
        help.pageText = Label("PageText", t, "");
        help.page1 = HelpPage("Page1", t);
        help.page2 = HelpPage("Page2", t);
        help.nextButton = Btn("NextButton", t, ">");
        help.prevButton = Btn("PrevButton", t, "<");
        help.closeButton = Btn("CloseButton", t, "Close");
        return help;
    }

    static TutorialPopup Tutorial(Transform parent)
    {
        // Adds a page indicator with a "Balls" row laid out by a HorizontalLayoutGroup. The on and
        // off ball templates sit in an inactive holder under the indicator.
        var tut = HelpPopupOf<TutorialPopup>("TutorialPopup", parent, "Tutorial");
        var t = tut.transform;
        var balls = Add<PageBallIndicator>("PageIndicator", t);
        Obj("Balls", balls.transform, typeof(HorizontalLayoutGroup));
        var templates = Prefabs(balls.transform);
        balls.ballTemplateOn = Obj("BallOnTemplate", templates, typeof(Image)).transform;
        balls.ballTemplateOff = Obj("BallOffTemplate", templates, typeof(Image)).transform;
        return tut;
    }

    /// <summary>A help page: HelpPopup finds its Title, Desc and Image children by name.</summary>
    static Image HelpPage(string name, Transform parent)
    {
        // The page is an Image whose three children are named exactly Title, Desc and Image.
        var page = Add<Image>(name, parent);
        Label("Title", page.transform, "");
        Label("Desc", page.transform, "");
        Add<Image>("Image", page.transform);
        return page;
    }

    static SeasonEndPopup SeasonEnd(Transform parent)
    {
        // The popup is built active and deactivated only at the return. Its three trophy sprites
        // are blanks named trophy1 to trophy3.
        var pop = Add<SeasonEndPopup>("SeasonEndPopup", parent, typeof(Image));
        var t = pop.transform;
        pop.title = Label("Title", t, "");
        pop.rank = Label("Rank", t, "");
        pop.description1 = Label("Description1", t, "");
        pop.description2 = Label("Description2", t, "");
        pop.trophy = Add<Image>("Trophy", t);
        pop.trophies = new[] { Blank("trophy1"), Blank("trophy2"), Blank("trophy3") };
        Btn("CloseButton", t, "Close", pop.OnCloseClicked);
        return Hidden(pop);
    }

    // ---- Intro: the login screen ----------------------------------------------------------------

    static void Intro()
    {
        // The reset panel is built first because both Forgot buttons, in the login panel and in
        // the fail panel, bind reset.Show.
        var canvas = SceneCanvas();
        var login = Add<LoginController>("Login", canvas, typeof(EnableAllButtons));
        login.OnLoginScene = "Home";
        var lt = login.transform;
        var reset = login.resetPassPanel = ResetPass(lt);

        // login.PopUp is assigned inside the expression, so both the field and f refer to the
        // login panel.
        var f = (login.PopUp = Panel("LoginPanel", lt)).transform;
        Label("Title", f, "Login");
        Label("UsernameLabel", f, "Username");
        login.username = Field("Username", f);
        Label("PasswordLabel", f, "Password");
        login.password = Field("Password", f);
        Btn("LoginButton", f, "Login", login.DoLogin);
        Btn("FacebookButton", f, "Login with Facebook", login.DoFacebookLogin);
        Btn("GuestButton", f, "Play as guest", login.DoLoginGuest);
        Btn("RegisterButton", f, "Register", login.OpenRegisterPanel);
        Btn("ForgotButton", f, "Forgot password?", reset.Show);
        // The register form goes under the canvas, not under Login. It receives the login panel so
        // that it can refer back to it.
        login.registerPanel = RegisterForm(canvas, login.PopUp);

        // The info panel starts inactive with a "Connecting..." text.
        login.infoPanel = Panel("InfoPanel", lt, false);
        Label("Text", login.infoPanel.transform, "Connecting...");

        // The fail panel starts hidden. Its message is a MultiLangText with the key
        // "incorrect_data", and its buttons array holds Try again first and Forgot second.
        var fail = login.FailPanel = Hidden(Add<FailPanel>("FailPanel", lt, typeof(Image)));
        fail.message = Translated("Message", fail.transform, "incorrect_data");
        fail.buttons = new[]
        {
            Btn("TryAgainButton", fail.transform, "Try again", login.TryAgainLogin),
            Btn("ForgotButton", fail.transform, "Forgot password?", reset.Show),
        };

        // The version error panel starts inactive, under the canvas.
        login.versionErrorPanel = Panel("VersionErrorPanel", canvas, false);
        Translated("Text", login.versionErrorPanel.transform, "outdated_version");

        var server = Add<ServerPanel>("ServerPanel", canvas);
        // The server status icon's on and off colors are green and red.
        server.ColorOn = Color.green;
        server.ColorOff = Color.red;
        server.StatusIcon = Add<Image>("StatusIcon", server.transform);
    }

    static RegisterPanel RegisterForm(Transform canvas, GameObject loginPanel)
    {
        // Builds the hidden registration form: each input has an ErrLabel caption, plus a country
        // dropdown, a terms toggle and a hidden terms panel.
        var reg = Hidden(Add<RegisterPanel>("RegisterPanel", canvas, typeof(Image), typeof(EnableAllButtons)));
        var t = reg.transform;
        reg.loginPanel = loginPanel;
        Label("Title", t, "Register");
        reg.UsernameLabel = ErrLabel("UsernameLabel", t, "Username");
        reg.Username = Field("Username", t);
        reg.EmailLabel = ErrLabel("EmailLabel", t, "E-mail");
        reg.Email = Field("Email", t);
        reg.ClubNameLabel = ErrLabel("ClubNameLabel", t, "Club name");
        reg.ClubName = Field("ClubName", t);
        reg.PasswordLabel = ErrLabel("PasswordLabel", t, "Password");
        reg.Password = Field("Password", t);
        reg.Password2Label = ErrLabel("Password2Label", t, "Repeat password");
        reg.PasswordRepeat = Field("PasswordRepeat", t);
        reg.CountryLabel = ErrLabel("CountryLabel", t, "Country");
        // CountrySelector is added after Image and Dropdown, and the field keeps the Dropdown.
        reg.Country = Add<CountrySelector>("Country", t, typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
        reg.TermsButton = Check("TermsButton", t, "I accept the terms");
        Btn("TermsLink", t, "Read the terms", reg.OpenTermsPanel);
        reg.RegisterButton = Btn("RegisterButton", t, "Register", reg.Regist);
        // CancelButton is stored with no listener.
        reg.CancelButton = Btn("CancelButton", t, "Cancel");

        var terms = reg.termsPanel = Hidden(Add<TermsPanel>("TermsPanel", t, typeof(Image)));
        var holder = terms.holder = Obj("Holder", terms.transform, typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
        terms.scrollableText = Label("Terms", holder, "");
        terms.scrollableText1 = Label("Terms2", holder, "");
        terms.scrollableText2 = Label("Privacy", holder, "");
        // Accept first calls AcceptTerms(true) and then hides the terms panel.
        Btn("AcceptButton", terms.transform, "Accept", () => { reg.AcceptTerms(true); terms.Hide(); });
        Btn("CloseButton", terms.transform, "Close", terms.Hide);
        return reg;
    }

    static ResetPassPanel ResetPass(Transform parent)
    {
        // Builds the hidden reset panel: an e-mail field, Send wired to ResetPassword, and Close
        // wired to Hide.
        var reset = Hidden(Add<ResetPassPanel>("ResetPassPanel", parent, typeof(Image), typeof(EnableAllButtons)));
        var t = reset.transform;
        Label("Title", t, "Reset password");
        Label("EmailLabel", t, "E-mail");
        reset.email = Field("Email", t);
        Btn("SendButton", t, "Send", reset.ResetPassword);
        Btn("CloseButton", t, "Close", reset.Hide);
        return reset;
    }

    // ---- Home and the play scenes: root controllers (fleshed out per job later) -----------------

    static void Home()
    {
        var canvas = SceneCanvas();
        // Header and bottom are made before any screen, because every HomeScreen call stores them.
        // For example, "pt" makes the button Language_pt with the caption "PT".
        var header = Panel("Header", canvas);
        Translated("Title", header.transform, "home", typeof(ScreenTitle)).capitalize = true;
        var bottom = Panel("BottomMenu", canvas);
        foreach (string lang in new[] { "en", "pt" })
            Btn("Language_" + lang, header.transform, lang.ToUpper()).gameObject.AddComponent<LanguageButton>().language = lang;

        // NavigationHistoryController is added before HomeController. Back and Logout go to the
        // history controller, while Home goes to home.BackHome.
        var home = Add<HomeController>("Home", canvas, typeof(NavigationHistoryController));
        var history = home.GetComponent<NavigationHistoryController>();
        var nav = history.NavigationPanel = Add<NavigationPanel>("NavigationPanel", canvas);
        nav.BackButton = Btn("BackButton", nav.transform, "Back", history.Back);
        nav.LogoutButton = Btn("LogoutButton", nav.transform, "Logout", history.Logout);
        nav.HomeButton = Btn("HomeButton", nav.transform, "Home", home.BackHome);

        // The main menu also gets the subtitle key "club_subtitle".
        HomeScreen<MainMenu>("MainMenu", home.transform, ScreenTypes.Home, "home", header, bottom).subtitleKey = "club_subtitle";
        // These are partial methods, so C# drops the call to any one that has no implementing
        // declaration, and Home builds the areas it has in this order.
        HomeClub(home, canvas, header, bottom);
        HomeStore(home, canvas, header, bottom);
        HomeCommunity(home, canvas, header, bottom);
        HomeInfo(home, canvas, header, bottom);
        HomeTournaments(home, canvas, header, bottom);
        HomeTraining(home, canvas, header, bottom);
    }

    // Each Home area's screens are built in a file of its own (SceneTable.<Area>.cs).
    static partial void HomeClub(HomeController home, Transform canvas, GameObject header, GameObject bottom);
    static partial void HomeStore(HomeController home, Transform canvas, GameObject header, GameObject bottom);
    static partial void HomeCommunity(HomeController home, Transform canvas, GameObject header, GameObject bottom);
    static partial void HomeInfo(HomeController home, Transform canvas, GameObject header, GameObject bottom);
    static partial void HomeTournaments(HomeController home, Transform canvas, GameObject header, GameObject bottom);
    static partial void HomeTraining(HomeController home, Transform canvas, GameObject header, GameObject bottom);

    /// <summary>A Home screen: HomeController finds every ScreenViewBase under it, inactive too.</summary>
    public static T HomeScreen<T>(string name, Transform home, ScreenTypes type, string titleKey, GameObject header, GameObject bottom) where T : ScreenViewBase
    {
        // CanvasGroup is added before T. The screen type, title key, header and bottom menu are
        // stored on every screen.
        var s = Add<T>(name, home, typeof(CanvasGroup));
        s.ScreenType = type;
        s.TitleKey = titleKey;
        s.topHeader = header;
        s.bottomMenu = bottom;
        return s;
    }
}
