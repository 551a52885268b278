// Information screens (J36, J38-J42) through the Home screens' own methods and buttons, against
// the server stand-in's seeded matches, seasons and news.
using System;
using System.Linq;
using AldeTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InfoTests
    {
        /// <summary>
        /// Joins the text of every active Text under the component with "|", so a table row reads
        /// as rank, club name and so on.
        /// </summary>
        static string Texts(Component c) => string.Join("|", c.GetComponentsInChildren<Text>().Select(t => t.text));

        /// <summary>Logs in as a new club of division 3, which holds 1 + extra clubs (carol's
        /// division of the past season).</summary>
        static LeagueScreen League(GameHarness game, int extra)
        {
            for (int i = 1; i <= extra; i++) game.State().Create("club" + i, "club" + i + "@x.org", "pass" + i, "Club " + i, 1, false);
            game.LoginAs("club1", "pass1");
            var league = game.Open<LeagueScreen>(ScreenTypes.League);
            game.RunUntil(() => league.CurrentPage.text != "", "table");
            return league;
        }

        [Fact]
        public void LeagueTablePagesAndShowsAPastSeason()
        {
            using var game = new GameHarness();
            // Twelve clubs in two pages, with page 2 starting at rank 11, means 10 rows per page.
            var league = League(game, 11);
            Assert.Equal(DateTime.Now.ToString("yyyy'/'MM"), league.SeasonId.text);
            Assert.Equal("1/2", league.CurrentPage.text + "/" + league.TotalPagesLabel.text);
            Assert.StartsWith("1|Club 1|", Texts(league.ListHolder.transform));
            game.Press(league.Plus1);
            game.RunUntil(() => league.CurrentPage.text == "2", "page 2");
            Assert.Equal("2", league.CurrentPage.text);
            Assert.StartsWith("11|Club 9|", Texts(league.ListHolder.transform));
            // Both the table call and the past-seasons call fail here. The paging buttons must
            // become usable again after the failed page, and the seasons popup opened during the
            // failure is closed by hand.
            game.State().Failing.UnionWith(new[] { "API_CHAMPIONSHIP_TABLE", "API_PAST_SEASONS" });
            game.Press(league.Minus1);
            game.RunUntil(() => league.Minus1.IsInteractable(), "the buttons after a failed page", 5);
            league.OpenSeasonsPopUp();
            game.Press(league.SeasonsPopup.transform.Find("CloseButton").GetComponent<Button>());
            game.State().Failing.Clear();

            // With failures cleared, the popup lists the season of the previous month first.
            // Selecting it and pressing See loads that season's table.
            league.OpenSeasonsPopUp();
            var seasons = league.SeasonsPopup.SeasonList;
            game.RunUntil(() => seasons.items.Count > 0, "past seasons");
            string past = DateTime.Now.AddMonths(-1).ToString("yyyy'/'MM");
            Assert.Equal(past, Texts(seasons.items[0]));
            game.Press(seasons.items[0].GetComponent<Button>());
            game.Press(league.SeasonsPopup.SeeButton);
            game.RunUntil(() => league.SeasonId.text == past, "the past season");
            Assert.Equal(past, league.SeasonId.text);
            Assert.Equal("1|Carol Athletic|20|17|3|45", Texts(league.ListHolder.transform).TrimEnd('|'));
        }

        // LoadSeasonPage clamps to the pages there are; the ±100 buttons need that many pages.
        [Theory]
        [InlineData(10, "3", true, false)]
        [InlineData(-100, "1", false, true)]
        public void LeaguePagingClampsToThePages(int step, string page, bool minus1, bool plus1)
        {
            using var game = new GameHarness();
            // 26 clubs at 10 rows a page make 3 pages. LoadSeasonPage takes a step from the
            // current page, so 1 moves from page 1 to page 2. From there +10 clamps to page 3 and
            // -100 clamps to page 1. At page 3 only Minus1 is usable and at page 1 only Plus1, and
            // with 3 pages neither of the 100 buttons is.
            var league = League(game, 25);
            league.LoadSeasonPage(1);
            game.RunUntil(() => league.CurrentPage.text == "2", "page 2");
            league.LoadSeasonPage(step);
            game.RunUntil(() => league.CurrentPage.text == page, "page " + page);
            Assert.Equal(page + "/3", league.CurrentPage.text + "/" + league.TotalPagesLabel.text);
            Assert.Equal((minus1, plus1, false, false), (league.Minus1.IsInteractable(), league.Plus1.IsInteractable(),
                league.Minus100.IsInteractable(), league.Plus100.IsInteractable()));
        }

        [Fact]
        public void MyStatisticsShowTheClubsMatches()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var stats = game.Open<StatsScreen>(ScreenTypes.Statistics);
            // With four matches in the list, the fifth row holds only empty texts. Four played at
            // 75% wins means three wins.
            game.RunUntil(() => stats.ListHolder.activeSelf, "stats");
            Assert.Equal("Carol Athletic|3000|5 - 0|Home|Friendly|09-12-2025", Texts(stats.ListHolder.transform.GetChild(0)));
            Assert.Equal("", Texts(stats.ListHolder.transform.GetChild(4)).Replace("|", ""));
            // The values sit inside markup, so the checks include the surrounding > and <.
            Assert.Contains(">4<", stats.statsPanel.Played.GetComponent<Text>().text);
            Assert.Contains(">75%<", stats.statsPanel.PercentWins.GetComponent<Text>().text);
            Assert.Contains(">5-0  (Carol Athletic)<", stats.statsPanel.BiggestWin.GetComponent<Text>().text);
        }

        [Fact]
        public void HallOfFameShowsTheThreeRankings()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var hall = game.Open<HallOfFameScreen>(ScreenTypes.HallOfFame);
            // The row is fetched with inactive objects included, since it stays hidden until the
            // ranking arrives.
            var first = hall.GetComponentsInChildren<RankItem>(true)[0];
            game.RunUntil(() => first.gameObject.activeSelf, "ranking");
            Assert.Equal("1|Alice United|1|3", Texts(first));
            // NextRanking moves from the first ranking to the second. PrevRanking twice goes back
            // to the first and then wraps to the last of the three.
            hall.NextRanking();
            Assert.Equal("1|Alice United|1|4", Texts(first));
            hall.PrevRanking();
            hall.PrevRanking();
            Assert.Equal("1|Alice United|1|1200", Texts(first));
        }

        [Fact]
        public void MuseumMarksTheTrophiesWon()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var museum = game.Open<MuseumScreen>(ScreenTypes.Museum);
            game.RunUntil(() => museum.TrophiesNumber.text != "", "trophies");
            Assert.Equal("Museum \"Alice United\"", museum.Title.text);
            Assert.EndsWith(" : 1/3", museum.TrophiesNumber.text);
            var rows = museum.GetComponentInChildren<GenericList>().items.Cast<MuseumListItem>();
            // The trophy that was won is drawn at full alpha and the two not won at 0.1, matching
            // the 1/3 count.
            Assert.Equal(new[] { 0.1f, 1f, 0.1f }, rows.Select(r => r.LogoImage.color.a));
        }

        [Fact]
        public void NewsTabsAndTheHomeTickerShowDatedLines()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var ticker = GameHarness.Find<NewsRoller>();
            // The ticker's Text is created only once the news arrives, hence the wait for it to
            // exist. After Hide and Show, its Lines object must be active again.
            game.RunUntil(() => ticker.GetComponentInChildren<Text>() != null, "ticker");
            Assert.Equal("Alice United beat Carol Athletic 5 - 0 - 09/12/2025", ticker.GetComponentInChildren<Text>().text);
            ticker.Hide();
            ticker.Show();
            game.RunUntil(() => ticker.transform.Find("Lines").gameObject.activeSelf, "the ticker shown again", 5);

            // A ticker of two lines sends the first, once off the left edge, behind the second.
            var two = Scenes.Add<NewsRoller>("TwoLines", ticker.transform.parent);
            // With direction -1 and speed 100, 8 s move each 600-wide label about 800 units left,
            // which is more than its width. A is therefore placed behind B and ends up to its
            // right.
            two.direction = -1;
            two.scrollSpeed = 100;
            var lines = Scenes.Obj("Lines", two.transform).transform;
            var (a, b) = (Scenes.Label("A", lines, ""), Scenes.Label("B", lines, ""));
            a.rectTransform.sizeDelta = b.rectTransform.sizeDelta = new Vector2(600, 40);
            game.Wait(8);
            Assert.True(a.rectTransform.anchoredPosition.x > b.rectTransform.anchoredPosition.x);

            // The club tab loads its own list after the tab is pressed, so it has a separate wait.
            var news = game.Open<NewsScreen>(ScreenTypes.News);
            var general = news.newsContent.GetComponentInChildren<GenericList>();
            game.RunUntil(() => general.items.Count > 0, "news");
            Assert.Equal("Alice United signed Iker Paredes|03/12/2025", Texts(general.items[4]));
            game.Press(news.tabInternal.GetComponent<Button>());
            var club = news.internalContent.GetComponentInChildren<GenericList>();
            game.RunUntil(() => club.items.Count > 0, "club news");
            Assert.Equal(new[] { "Match against Carol Athletic: 6000 credits in tickets|09/12/2025", "Sponsor Acme Drinks paid 1000 credits|07/12/2025",
                "Signed goalkeeper Iker Paredes for 4500 credits|03/12/2025" }, club.items.Take(3).Select(Texts));
        }

        [Theory]
        [InlineData("", "The message was not sent.")]
        [InlineData("The ball went through the keeper", "Message sent.")]
        public void HelpTopicsAndABugReport(string text, string answer)
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            // The help screen has 18 topic toggles, and turning on the third one shows its text in
            // the right column.
            var help = game.Open<HelpScreen>(ScreenTypes.Help);
            var topics = help.GetComponentsInChildren<Toggle>();
            Assert.Equal(18, topics.Length);
            topics[2].isOn = true;
            Assert.StartsWith("League games give points", help.transform.Find("RightCollumn").GetComponentInChildren<Text>().text);

            help.ReportBug();
            var popup = help.messageBox;
            // The bug report's subject is filled with the account's email. An empty message is not
            // sent and adds no submission, and the popup closes in both cases.
            Assert.Equal("alice@example.com", popup.Subject.text);
            popup.Message.text = text;
            game.Press(popup.SendButton);
            Assert.Equal(answer, game.Notice());
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(text == "" ? 0 : 1, game.State().Submissions.Count(s => (string)s["kind"] == "bug report" && (string)s["message"] == text));
        }

        [Fact]
        public void ServerClockTicksFromTheServerTime()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var clock = Core.main.ServerTime;
            var local = new DateTime(2026, 3, 9, 23, 59, 58, DateTimeKind.Local);
            // Ticking is stopped and then restarted from a Unix time two seconds before local
            // midnight. GetSeason reads the year and month of that moment.
            clock.StopTicking();
            clock.StartTicking(new DateTimeOffset(local).ToUnixTimeSeconds());
            Assert.Equal(("2026/03", "23:59"), (clock.GetSeason(), clock.GetTimeShort()));
            // After 2.5 s the clock and its text have rolled past midnight to 00:00.
            game.Wait(2.5);
            Assert.Equal("00:00:00", GameHarness.Find<ServerTimeText>().GetComponent<Text>().text);
            Assert.Equal("00:00", clock.GetTimeShort());
        }
    }
}
