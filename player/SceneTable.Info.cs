// The engine player's scene table, continued: the Home scene's information screens (league table
// with the seasons popup, statistics, hall of fame, museum, news, help with the report popup), the
// news ticker on the main menu and the server clock in the header.
using System;
using AldeTra;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Adds the server clock to the header and a news roller under the home object's child named
    /// "MainMenu", found through Transform.Find, then builds the six information screens in turn.
    /// </summary>
    static partial void HomeInfo(HomeController home, Transform canvas, GameObject header, GameObject bottom)
    {
        Add<ServerTimeText>("ServerTime", header.transform, typeof(Text));
        var roller = Add<NewsRoller>("NewsRoller", home.transform.Find("MainMenu"));
        // The roller runs with direction -1 at scrollSpeed 100 and holds three lines, Line1 to
        // Line3, each sized 600 by 40.
        roller.direction = -1;
        roller.scrollSpeed = 100;
        var lines = Obj("Lines", roller.transform).transform;
        for (int i = 1; i <= 3; i++) Label("Line" + i, lines, "").rectTransform.sizeDelta = new Vector2(600, 40);

        BuildLeague(home, header, bottom);
        BuildStatistics(home, header, bottom);
        BuildHallOfFame(home, header, bottom);
        BuildMuseum(home, header, bottom);
        BuildNews(home, header, bottom);
        BuildHelp(home, header, bottom);
    }

    static void BuildLeague(HomeController home, GameObject header, GameObject bottom)
    {
        // The league table has exactly ten StandingsListItem rows made here, Row1 to Row10, rather
        // than a GenericList.
        var s = HomeScreen<LeagueScreen>("LeagueScreen", home.transform, ScreenTypes.League, "league", header, bottom);
        s.gameObject.AddComponent<EnableAllButtons>();
        var t = s.transform;
        s.SeasonId = Label("Season", t, "");
        s.ListHolder = Obj("Table", t, typeof(VerticalLayoutGroup));
        for (int i = 0; i < 10; i++) Add<StandingsListItem>("Row" + (i + 1), s.ListHolder.transform, typeof(Image), typeof(Button));
        s.CurrentPage = Label("Page", t, "");
        s.TotalPagesLabel = Label("Pages", t, "");
        // Each paging button passes its offset to LoadSeasonPage, from -100 to +100; Plus10, for
        // example, calls LoadSeasonPage(10).
        s.Minus100 = Btn("Minus100", t, "-100", () => s.LoadSeasonPage(-100));
        s.Minus10 = Btn("Minus10", t, "-10", () => s.LoadSeasonPage(-10));
        s.Minus1 = Btn("Minus1", t, "<", () => s.LoadSeasonPage(-1));
        s.Plus1 = Btn("Plus1", t, ">", () => s.LoadSeasonPage(1));
        s.Plus10 = Btn("Plus10", t, "+10", () => s.LoadSeasonPage(10));
        s.Plus100 = Btn("Plus100", t, "+100", () => s.LoadSeasonPage(100));
        Btn("SeasonsButton", t, "Seasons", s.OpenSeasonsPopUp);

        // The seasons popup gets an Image and EnableAllButtons; its rows come from RowList, and
        // the holder of the row template is then detached to the scene root.
        var pop = s.SeasonsPopup = Add<SeasonsPopUp>("SeasonsPopup", t, typeof(Image), typeof(EnableAllButtons));
        pop.SeasonList = RowList("Seasons", pop.transform, out SeasonListItem _);
        // The row is a prefab, not under the popup: its EnableAllButtons would leave copies made while off unclickable.
        pop.SeasonList.ListItem.parent.SetParent(null, false);
        pop.SeeButton = Btn("SeeButton", pop.transform, "See");
        Btn("CloseButton", pop.transform, "Close", s.CloseSeasonsPopUp);
    }

    static void BuildStatistics(HomeController home, GameObject header, GameObject bottom)
    {
        // Statistics shows ten fixed result rows, Result1 to Result10, each colouring wins green
        // and losses red, then the stats panel.
        var s = HomeScreen<StatsScreen>("StatsScreen", home.transform, ScreenTypes.Statistics, "statistics", header, bottom);
        s.gameObject.AddComponent<EnableAllButtons>();
        s.ListHolder = Obj("LastResults", s.transform, typeof(VerticalLayoutGroup));
        for (int i = 0; i < 10; i++)
        {
            var row = Add<LastResultsListItem>("Result" + (i + 1), s.ListHolder.transform);
            row.WinColor = Color.green;
            row.LooseColor = Color.red;
        }
        var p = s.statsPanel = Add<StatsPanel>("StatsPanel", s.transform);
        // L works like ClubPaired but names the label object after its key, so each panel field
        // below is an object named by its key, such as "win_percent".
        PairedLabel L(string key)
        {
            var label = Add<PairedLabel>(key, p.transform, typeof(Text));
            label.LabelKey = key;
            label.LabelColor = Color.white;
            label.ValueColor = ClubGold;
            return label;
        }
        p.Ranking = L("ranking");
        p.Played = L("games");
        p.Wins = L("wins");
        p.Lost = L("losses");
        p.PercentWins = L("win_percent");
        p.MostGoals = L("most_goals");
        p.LessGoals = L("least_goals");
        p.BiggestWin = L("biggest_win");
        p.BiggestLost = L("biggest_loss");
        p.PlayedSeasons = L("seasons_played");
        p.WonSeasons = L("seasons_won");
        p.PlayedTournaments = L("tournaments_played");
        p.WonTournaments = L("tournaments_won");
    }

    static void BuildHallOfFame(HomeController home, GameObject header, GameObject bottom)
    {
        // The selected tab is gold and the others white; the three tabs and the holder for the ten
        // RankItem rows, Rank1 to Rank10, come from RankingTabs.
        var s = HomeScreen<HallOfFameScreen>("HallOfFameScreen", home.transform, ScreenTypes.HallOfFame, "hall_of_fame", header, bottom);
        var t = s.transform;
        s.SelectedStateColor = new Color(1f, 0.85f, 0f);
        s.UnselectedStateColor = Color.white;
        // The out argument fills the screen's NavButtons directly, and each tab's index goes to
        // GotoDataIndex, so Members opens index 2.
        var rows = RankingTabs(t, new[] { "Won", "Played", "Members" }, out s.NavButtons, s.GotoDataIndex, s.PrevRanking, s.NextRanking);
        for (int i = 0; i < 10; i++) Add<RankItem>("Rank" + (i + 1), rows);
    }

    /// <summary>Ranking tabs (a Text button each, opening its board), the previous and next arrows,
    /// and the holder of the rows.</summary>
    static Transform RankingTabs(Transform t, string[] tabs, out Button[] buttons, Action<int> open, UnityAction prev, UnityAction next)
    {
        // One Text-backed Button per tab, named with a "Tab" suffix, so "Won" becomes "WonTab"
        // captioned "Won".
        buttons = new Button[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            // The loop variable is copied because a C# for loop shares one i among all its
            // closures; without the copy every tab would call open with tabs.Length.
            int index = i;
            buttons[i] = Add<Button>(tabs[i] + "Tab", t, typeof(Text));
            buttons[i].GetComponent<Text>().text = tabs[i];
            buttons[i].onClick.AddListener(() => open(index));
        }
        Btn("PrevButton", t, "<", prev);
        Btn("NextButton", t, ">", next);
        // The returned Ranking holder stacks the rows the caller adds.
        return Obj("Ranking", t, typeof(VerticalLayoutGroup)).transform;
    }

    static void BuildMuseum(HomeController home, GameObject header, GameObject bottom)
    {
        // The museum shows a title, a trophy count and a Trophies row list whose template row is
        // left as RowList builds it.
        var s = HomeScreen<MuseumScreen>("MuseumScreen", home.transform, ScreenTypes.Museum, "museum", header, bottom);
        s.Title = Label("Title", s.transform, "");
        s.TrophiesNumber = Label("Count", s.transform, "");
        RowList("Trophies", s.transform, out MuseumListItem _);
    }

    /// <summary>A NewsScreen tab content: a list whose holder plays a transition when filled.</summary>
    static RectTransform NewsContent<T>(string name, Transform parent, out T row) where T : ListItem
    {
        // The tab content is a plain container named after the tab; its list, named "List", gets
        // an Image and a TransitionIn on its holder, and the content, not the list, is returned.
        var content = Obj(name, parent).GetComponent<RectTransform>();
        var list = RowList("List", content, out row);
        list.ListHolder.gameObject.AddComponent<Image>();
        list.ListHolder.gameObject.AddComponent<TransitionIn>();
        return content;
    }

    static void BuildNews(HomeController home, GameObject header, GameObject bottom)
    {
        var s = HomeScreen<NewsScreen>("NewsScreen", home.transform, ScreenTypes.News, "news", header, bottom);
        s.gameObject.AddComponent<EnableAllButtons>();
        // The News and Club tabs each get their own content; only the club news row gets a
        // SpecialColor, a light red.
        s.tabNews = StateTab("NewsTab", s.transform, "News");
        s.tabInternal = StateTab("ClubTab", s.transform, "Club");
        s.newsContent = NewsContent("News", s.transform, out NewsListItem _);
        s.internalContent = NewsContent("Club", s.transform, out TeamNewsListItem club);
        club.SpecialColor = new Color(1f, 0.4f, 0.3f);
    }

    static void BuildHelp(HomeController home, GameObject header, GameObject bottom)
    {
        var s = HomeScreen<HelpScreen>("HelpScreen", home.transform, ScreenTypes.Help, "help", header, bottom);
        var t = s.transform;
        // Help topics sit in a ToggleGroup inside a ScrollRect; the single topic toggle joins that
        // group and starts on.
        var topics = Add<ScrollRect>("Topics", t);
        var group = Add<ToggleGroup>("Content", topics.transform);
        var topic = Add<Toggle>("Toggle1", group.transform, typeof(Image));
        Translated("Label", topic.transform, "help_title1");
        topic.group = group;
        topic.isOn = true;
        var right = Add<ScrollRect>("RightCollumn", t);
        // The right column shows the first help text, translated, with a TransitionIn.
        Translated("Text", right.transform, "help_text1", typeof(TransitionIn));
        Btn("ContactButton", t, "Contact us", s.ContactButton);
        Btn("ReportButton", t, "Report a bug", s.ReportBug);

        // The report popup has the same layout as the community message popup, but its subject
        // field is captioned "From".
        var pop = s.messageBox = Hidden(Add<ReportMessagePopup>("ReportPopup", t, typeof(Image), typeof(EnableAllButtons)));
        var pt = pop.transform;
        pop.Title = Label("Title", pt, "");
        pop.messageHolder = Label("Info", pt, "");
        pop.Subject = LabeledField("Subject", pt, "From");
        pop.Message = LabeledField("Message", pt, "Message");
        pop.SendButton = Btn("SendButton", pt, "Send");
        pop.okButton = Btn("CloseButton", pt, "Close");
    }
}
