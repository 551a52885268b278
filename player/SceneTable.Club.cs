// The engine player's scene table, continued: the Home club screens. The header widgets, the main
// menu's links to the three sub-menus and theirs to the screens, the goalkeepers, the stadium and
// the finances with the sponsor picker; also the list and popup pieces the store screens share.
using AldeTra;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Shared highlight colour, a gold at full opacity; the sign popup, the build confirm popup and
    /// every paired label's value use it, as do the statistics labels of the information screens.
    /// </summary>
    static readonly Color ClubGold = new Color(1f, 0.85f, 0.2f, 1f);

    /// <summary>
    /// Builds the club part of the Home scene in a fixed order. The credits counter goes into the
    /// shared header first. Next come the main menu's links and the three sub-menus with their own
    /// links. Last, the goalkeepers, stadium and finances screens are each made by HomeScreen and
    /// then filled by their own Club helper.
    /// </summary>
    static partial void HomeClub(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        Add<UserCredits>("Credits", header.transform, typeof(Text));

        var h = home.transform;
        // GetComponentInChildren is called with includeInactive true, so the MainMenu is found
        // even while its object is inactive; its three buttons open the Game, Club and Edit
        // screens, which are the sub-menus registered just below under those types.
        MenuLinks(home.GetComponentInChildren<MainMenu>(true).transform, ScreenTypes.Game, ScreenTypes.Club, ScreenTypes.Edit);
        // Each sub-menu is created as a home screen under the type the main menu links to, then
        // gets its own links; the Play menu, for example, gets QuickGame, League, Tournament and
        // Training buttons.
        MenuLinks(HomeScreen<PlayMenu>("PlayMenu", h, ScreenTypes.Game, "play", header, bottom).transform,
            ScreenTypes.QuickGame, ScreenTypes.League, ScreenTypes.Tournament, ScreenTypes.Training);
        MenuLinks(HomeScreen<ManageMenu>("ManageMenu", h, ScreenTypes.Club, "club", header, bottom).transform,
            ScreenTypes.GoalKeeper, ScreenTypes.Stadium, ScreenTypes.Store, ScreenTypes.Finance);
        MenuLinks(HomeScreen<EditMenu>("EditMenu", h, ScreenTypes.Edit, "edit", header, bottom).transform, ScreenTypes.Profile,
            ScreenTypes.Community, ScreenTypes.Statistics, ScreenTypes.HallOfFame, ScreenTypes.Museum, ScreenTypes.News, ScreenTypes.Help);

        // Each screen is created first and then handed to its filler, which stores the widgets it
        // creates in the screen's fields.
        ClubKeepers(HomeScreen<KeepersScreen>("KeepersScreen", h, ScreenTypes.GoalKeeper, "goalkeepers", header, bottom));
        ClubStadium(HomeScreen<StadiumScreen>("StadiumScreen", h, ScreenTypes.Stadium, "stadium", header, bottom));
        ClubFinances(HomeScreen<FinancesScreen>("FinancesScreen", h, ScreenTypes.Finance, "finances", header, bottom));
    }

    /// <summary>One NavigateTo button per target screen.</summary>
    static void MenuLinks(Transform menu, params ScreenTypes[] targets)
    {
        // Each target gives one button named after it and captioned with its enum name, so
        // ScreenTypes.Stadium becomes "StadiumButton" captioned "Stadium", with a NavigateTo
        // holding the target; with no targets the menu gets no buttons.
        foreach (var target in targets)
            Btn(target + "Button", menu, target.ToString()).gameObject.AddComponent<NavigateTo>().NavigateTarget = target;
    }

    /// <summary>A GenericList and its row template T (inactive, with an Image and a Button); the
    /// caller adds the row's Texts.</summary>
    static GenericList ClubList<T>(string name, Transform parent, out T row) where T : ListItem
    {
        // Rows are placed under the list's child "Rows", while the template named after T, such as
        // "KeeperItem", sits under Prefabs of the list; ListItem points at that template so the
        // list has a row to copy.
        var list = Add<GenericList>(name, parent);
        list.ListHolder = Obj("Rows", list.transform).transform;
        row = Add<T>(typeof(T).Name, Prefabs(list.transform), typeof(Image), typeof(Button));
        list.ListItem = row.transform;
        return list;
    }

    /// <summary>A StarsView: its stars are the Images under a child named Front.</summary>
    static StarsView ClubStars(Transform parent, int count)
    {
        // Stars are created as Star1 to StarN under Front, so count sets how many the view has:
        // three on a keeper row, five in the profile popup.
        var stars = Add<StarsView>("Stars", parent);
        var front = Obj("Front", stars.transform).transform;
        for (int i = 0; i < count; i++) Add<Image>("Star" + (i + 1), front);
        return stars;
    }

    /// <summary>
    /// Builds count blank sprites with a one-based suffix, so ("crowd", 3) yields crowd1, crowd2
    /// and crowd3; a count of zero gives an empty array.
    /// </summary>
    static Sprite[] ClubBlanks(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Blank(name + (i + 1));
        return sprites;
    }

    /// <summary>A hidden help popup of the club and store screens.</summary>
    static HelpPopup ClubHelp(string name, Transform parent) => Hidden(HelpPopupOf<HelpPopup>(name, parent, "Help"));

    /// <summary>The keeper preview: its first two Texts are the name and the detail line.</summary>
    static KeeperPreviewer ClubKeeperPreview(Transform parent)
    {
        // Name and Detail are created ahead of the keeper so they come first in child order.
        var preview = Add<KeeperPreviewer>("KeeperPreviewer", parent);
        Label("Name", preview.transform, "");
        Label("Detail", preview.transform, "");
        preview.keeper = Add<GKAction>("Keeper", preview.transform);
        // items gets an array of length zero, so the preview starts with no item entries.
        preview.items = new ImagePreviewer.ItemData[0];
        return preview;
    }

    // ---- goalkeepers ----------------------------------------------------------------------------

    static void ClubKeepers(KeepersScreen s)
    {
        var t = s.transform;
        // The out parameter hands back the row template, which then gets Name, Price and Wage
        // texts and three stars, so every copied row carries them.
        s.list = ClubList<KeeperItem>("KeeperList", t, out var row);
        row.Name = Label("Name", row.transform, "");
        row.Price = Label("Price", row.transform, "");
        row.Wage = Label("Wage", row.transform, "");
        row.stars = ClubStars(row.transform, 3);
        ClubKeeperPreview(t);
        // Signing takes two steps: Sign calls the screen's BuyClick, then the popup's Confirm
        // calls the screen's BuyConfirm, while its Cancel calls the popup's own CancelClick.
        s.buyButton = Btn("BuyButton", t, "Sign", s.BuyClick);
        Btn("HelpButton", t, "Help", s.OpenHelp);

        var sign = Hidden(Add<SignKeeperPopup>("SignKeeperPopup", t, typeof(Image)));
        sign.highlightColor = ClubGold;
        sign.Text = Label("Text", sign.transform, "");
        Btn("ConfirmButton", sign.transform, "Sign", s.BuyConfirm);
        Btn("CancelButton", sign.transform, "Cancel", sign.CancelClick);
        // popupPanels lists both popups of this screen, the sign popup and the help popup that
        // OpenHelp opens.
        s.popupPanels = new[] { sign.gameObject, ClubHelp("HelpPopup", t).gameObject };
    }

    // ---- stadium --------------------------------------------------------------------------------

    static void ClubStadium(StadiumScreen s)
    {
        var t = s.transform;
        // The preview layers a Stadium image and a People image, with six stadium sprites and
        // three crowd sprites (stadium1 to stadium6, crowd1 to crowd3) to choose from.
        var preview = s.StadiumPreview = Add<StadiumPreview>("StadiumPreview", t);
        preview.Stadium = Add<Image>("Stadium", preview.transform);
        preview.People = Add<Image>("People", preview.transform);
        preview.StadiumImages = ClubBlanks("stadium", 6);
        preview.PeopleImages = ClubBlanks("crowd", 3);
        s.Capacity = ClubPaired("Capacity", t, "capacity");
        s.Associates = ClubPaired("Associates", t, "associates");
        s.TipIncrease = Label("TipIncrease", t, "");
        // Each upgrade row template carries an Upgrade and a Cost text.
        s.StadiumAddonList = ClubList<StadiumUpgradeListItem>("UpgradeList", t, out var row);
        row.Upgrade = Label("Upgrade", row.transform, "");
        row.Cost = Label("Cost", row.transform, "");
        s.BuildButton = Btn("BuildButton", t, "Build", s.OpenConfirmDialog);
        s.removeButton = Btn("RemoveButton", t, "Remove seats", s.OpenRemoveSeatsPanel);

        // The confirm popup's Build button gets no caption from Btn; a Text child with the
        // translated "build" key is added under it instead. Neither of the popup's buttons gets a
        // listener here.
        var confirm = s.ConfirmPopUp = Hidden(Add<ConfirmBuildPopUp>("ConfirmBuildPopUp", t, typeof(Image)));
        confirm.EnhancedTextColor = ClubGold;
        confirm.BuildMessage = Label("BuildMessage", confirm.transform, "");
        confirm.CostMessage = Label("CostMessage", confirm.transform, "");
        confirm.BuildButton = Btn("BuildButton", confirm.transform, null);
        Translated("Text", confirm.BuildButton.transform, "build");
        confirm.CancelButton = Btn("CancelButton", confirm.transform, "Cancel");

        // Seats to remove are picked on two spin wheels, thousands and hundreds; the panel's
        // Remove button gets no listener here, while Close calls the screen's
        // CloseRemoveSeatsPanel.
        var remove = s.seatsRemovePanel = Hidden(Add<InputSeatsRemovePanel>("SeatsRemovePanel", t, typeof(Image)));
        remove.thousandsInput = ClubSpin("Thousands", remove.transform);
        remove.hundredsInput = ClubSpin("Hundreds", remove.transform);
        remove.costText = Label("Cost", remove.transform, "");
        remove.removeButton = Btn("RemoveButton", remove.transform, "Remove");
        Btn("CloseButton", remove.transform, "Close", s.CloseRemoveSeatsPanel);
    }

    static PairedLabel ClubPaired(string name, Transform parent, string key)
    {
        // Same setup as the local L of the statistics screen, a Text-backed PairedLabel with a
        // white label and a gold value, except that the object name and the key are passed
        // separately here.
        var label = Add<PairedLabel>(name, parent, typeof(Text));
        label.LabelKey = key;
        label.LabelColor = Color.white;
        label.ValueColor = ClubGold;
        return label;
    }

    /// <summary>A spin wheel: its elements are copies of a Text template put under Content.</summary>
    static SpinInput ClubSpin(string name, Transform parent)
    {
        // The "Element" template is kept under Prefabs, apart from Content; ItemStep is set to 60.
        var spin = Add<SpinInput>(name, parent);
        spin.Content = Obj("Content", spin.transform).GetComponent<RectTransform>();
        spin.ChildElementType = Label("Element", Prefabs(spin.transform), "").transform;
        spin.ItemStep = 60;
        return spin;
    }

    // ---- finances and sponsors ------------------------------------------------------------------

    static readonly string[] FinanceRows =
    {
        "Tickets", "Sponsors", "InterestIn", "Awards", "OtherWinnings", "TotalIncome",
        "Maintenance", "Salaries", "InterestOut", "TourTaxes", "OtherExpenses", "TotalCosts", "Difference",
    };

    static void ClubFinances(FinancesScreen s)
    {
        var t = s.transform;
        // The sheet holds four general values; indexes 2 and 3, Balance and Credits, also get a
        // CreditsText.
        s.sheet = Panel("Sheet", t).GetComponent<RectTransform>();
        s.generalValuesContainer = FinanceValues("General", s.sheet, new[] { "Income", "Costs", "Balance", "Credits" }, 2, 3);
        s.ballanceLabel = Label("BalanceLabel", s.sheet, "Balance");
        s.woodBoard = Panel("WoodBoard", t).GetComponent<RectTransform>();
        // Week and season each get all thirteen FinanceRows in order; indexes 5 and 11 are
        // TotalIncome and TotalCosts, the two that also get a CreditsText.
        s.weekValuesContainer = FinanceValues("Week", s.woodBoard, FinanceRows, 5, 11);
        s.seasonValuesContainer = FinanceValues("Season", s.woodBoard, FinanceRows, 5, 11);
        s.openButton = Btn("OpenButton", t, "Details");
        s.closeButton = Btn("CloseButton", t, "Close details");

        // The current sponsor panel shows a Logo inside a LogoFrame, with Fee and Duration texts
        // beside it.
        var sponsor = Panel("MySponsor", t).transform;
        s.MySponsorImage = Add<Image>("Logo", Panel("LogoFrame", sponsor).transform);
        s.MySponsorValue = Label("Fee", sponsor, "");
        s.MySponsorTime = Label("Duration", sponsor, "");
        s.sponsorButton = Btn("SponsorButton", t, "Sponsors", s.OpenSponsor);
        s.popupPanels = new[] { SponsorPicker(t).gameObject };
    }

    /// <summary>A container of value Texts in the order the screen indexes them; the listed
    /// indexes also carry a CreditsText.</summary>
    static GameObject FinanceValues(string name, Transform parent, string[] rows, params int[] credits)
    {
        // The VerticalLayoutGroup stacks the Texts in row order, each named after its row; a row
        // index found in credits also gets a CreditsText, and indexes past the end of rows are
        // ignored.
        var box = Obj(name, parent, typeof(VerticalLayoutGroup));
        for (int i = 0; i < rows.Length; i++)
        {
            var value = Label(rows[i], box.transform, "");
            if (System.Array.IndexOf(credits, i) >= 0) value.gameObject.AddComponent<CreditsText>();
        }
        return box;
    }

    static SponsorPopUp SponsorPicker(Transform parent)
    {
        // The popup gets an Image backdrop, EnableAllButtons, two sponsor pages and paging arrows
        // without listeners; Sign and Close call its ContractSponsor and CloseButton, and it is
        // hidden only after all its children exist.
        var pop = Add<SponsorPopUp>("SponsorPopUp", parent, typeof(Image), typeof(EnableAllButtons));
        var t = pop.transform;
        pop.titleText = Label("Title", t, "");
        pop.pageText = Label("PageText", t, "");
        pop.page1 = SponsorPage("Page1", t);
        pop.page2 = SponsorPage("Page2", t);
        pop.nextButton = Btn("NextButton", t, ">");
        pop.prevButton = Btn("PrevButton", t, "<");
        Btn("ContractButton", t, "Sign", pop.ContractSponsor);
        Btn("CloseButton", t, "Close", pop.CloseButton);
        return Hidden(pop);
    }

    /// <summary>A sponsor page: the logo Image with a fee and a duration panel (caption, value).</summary>
    static Image SponsorPage(string name, Transform parent)
    {
        // Both panels are built alike, a Caption and a Value text, with the caption chosen by
        // panel name: "Fee" for ValuePanel, "Duration" for DurationPanel.
        var page = Add<Image>(name, parent);
        foreach (var panel in new[] { "ValuePanel", "DurationPanel" })
        {
            var p = Obj(panel, page.transform).transform;
            Label("Caption", p, panel == "ValuePanel" ? "Fee" : "Duration");
            Label("Value", p, "");
        }
        return page;
    }
}
