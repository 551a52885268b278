using System.Linq;
using AldeTra;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The store (J20 credit packs, J21 add-ons, shoes and equipment) and PayPal order tracking (J62).</summary>
    public class StoreTests
    {
        /// <summary>The bank's pack list: clicking a row selects its pack; buying it goes to the
        /// store, which answers unpaid, and the purchase-failed notice shows with credits unchanged;
        /// showing the bank again rebuilds the list with no selection.</summary>
        [Fact]
        public void BankListSelectsAPackAndAnUnpaidPurchaseFails()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            var home = GameHarness.Find<HomeController>();
            home.NavigateTo(ScreenTypes.Store);
            var bank = GameHarness.Find<BankSubScreen>();
            GenericList list = bank.bankList;
            game.RunUntil(() => list.items.Count == 3, "credit packs");

            ListItem picked = null;
            list.SelectedItemEvent += row => picked = row;
            ListItem first = list.items[0], second = list.items[1];
            second.StripeButton.onClick.Invoke();
            Assert.Same(second, picked);
            Assert.Same(Core.main.gameData.credits[1], list.selectedItem);
            first.StripeButton.onClick.Invoke();
            Assert.Same(Core.main.gameData.credits[0], list.selectedItem);
            Assert.NotEqual(first.GetComponent<Image>().color, second.GetComponent<Image>().color);

            bank.OnBuyClick();
            game.RunUntil(() => Shown(Core.locale["purchase_failed"]), "purchase failed notice");
            Assert.Contains("credits_pack1", StoreStandIn.Requested);
            Assert.Equal(25000, (int)Core.main.player.Credits);

            home.NavigateTo(ScreenTypes.Home);
            home.NavigateTo(ScreenTypes.Store);
            game.RunUntil(() => !first, "old rows destroyed");
            Assert.Null(list.selectedItem);
            Assert.Equal(3, list.items.Count);
        }

        /// <summary>A pack the store marks paid is still refused, as the server can't confirm its
        /// receipt; a pack the store doesn't offer is never asked for.</summary>
        [Theory]
        [InlineData("credits_pack2", true, "order refused, code 4")]
        [InlineData("credits_pack9", false, "credits_pack9 is not available")]
        public void InAppPurchaseWithoutTheServersConfirmationFails(string pack, bool paidInStore, string why)
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            string log = "";
            Application.LogCallback logged = (c, s, t) => log += c + "\n";
            Application.logMessageReceived += logged;
            GameHarness.Find<HomeController>().NavigateTo(ScreenTypes.Store);
            game.RunUntil(() => Core.main.iap.IsInitialized(), "store ready");
            if (paidInStore) StoreStandIn.MarkPaid(pack);
            Core.main.iap.BuyProductID(pack);
            game.RunUntil(() => Shown(Core.locale["purchase_failed"]), "purchase failed notice");
            Application.logMessageReceived -= logged;
            Assert.Contains(why, log);
            Assert.Equal(25000, (int)Core.main.player.Credits);
        }

        /// <summary>Each add-on page reached with the title's arrows: its help opens; buying the
        /// selected row takes its price and marks it owned (the add-on, the pair worn, the kit worn).</summary>
        [Theory]
        [InlineData(1, 0, 300, "extras_help_button")]
        [InlineData(2, 1, 2500, "shoes_help_button")]
        [InlineData(3, 3, 4000, "equipment_help_button")]
        public void AStorePageBuysTheSelectedItemAndMarksItOwned(int page, int row, int price, string helpKey)
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            GameHarness.Find<HomeController>().NavigateTo(ScreenTypes.Store);
            var store = GameHarness.Find<StoreScreen>();
            for (int i = 0; i < page; i++) store.topHeader.GetComponentInChildren<GroupScreenTitle>().rightButton.onClick.Invoke();
            var view = store.subScreens[page].view.GetComponent<AddonStoreView>();
            Assert.True(view.IsShown);

            view.GetComponentsInChildren<Button>().First(b => b.name == "HelpButton").onClick.Invoke();
            game.RunUntil(() => Shown(Core.locale[helpKey]), "help popup");
            Assert.NotEmpty(view.GetComponentInChildren<HelpPopup>().page1.transform.Find("Desc").GetComponent<Text>().text);

            Assert.False(view.list.items[row].IsHighlight);
            view.list.items[row].StripeButton.onClick.Invoke();
            view.buyButton.onClick.Invoke();
            game.RunUntil(() => Core.main.player.Credits == 25000 - price, "credits taken");
            Assert.True(Shown(Core.locale["purchase_success"]));
            Assert.True(view.list.items[row].IsHighlight);
            if (page > 1) Assert.Single(view.list.items.Where(r => r.IsHighlight));
        }

        /// <summary>The server refuses a buy without enough credits and the kit already worn; the
        /// credits stay.</summary>
        [Theory]
        [InlineData("carol", "carol123", 2, 2, 2000)]
        [InlineData("alice", "alice123", 3, 1, 25000)]
        public void ARefusedBuyFailsAndKeepsTheCredits(string user, string pass, int page, int row, int credits)
        {
            using var game = new GameHarness();
            game.LoginAs(user, pass);
            GameHarness.Find<HomeController>().NavigateTo(ScreenTypes.Store);
            var store = GameHarness.Find<StoreScreen>();
            store.ShowSubScreen(page);
            var view = store.subScreens[page].view.GetComponent<AddonStoreView>();
            view.list.items[row].StripeButton.onClick.Invoke();
            view.OnBuyClick();
            game.RunUntil(() => Shown(Core.locale["purchase_failed"]), "purchase failed notice");
            GetCreditsResponseVO server = null;
            Core.main.moss.GetUserCredits(r => server = r);
            game.RunUntil(() => server != null, "credits");
            Assert.Equal(credits, server.data.credits);
            Assert.Equal(credits, (int)Core.main.player.Credits);
        }

        /// <summary>A PayPal order made as the web page would, tracked once the app has focus
        /// again: polled until VERIFIED (the pack's credits told, 0 for an unknown pack), INVALID,
        /// or the 60 s are over; polling stops then.</summary>
        [Theory]
        [InlineData(null, "credits_pack2", true, "You received 6 000 credits.", 0)]
        [InlineData(null, "credits_pack9", true, "You received 0 credits.", 0)]
        [InlineData("PP9", "credits_pack2", false, "The purchase failed.", 0)]
        [InlineData(null, "credits_pack2", false, "The purchase failed.", 60)]
        public void APaypalOrderIsPolledUntilVerifiedInvalidOrTimedOut(string order, string pack, bool pay, string told, float after)
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            PaypalVO made = null;
            Core.main.API.purchases.PaypalBuy("2", r => made = JsonUtility.FromJson<PaypalVO>(r.GetValueAsString()));
            game.RunUntil(() => made != null, "new order");

            float start = Time.time;
            Core.main.ListenForPaypalOrder(order ?? made.id_order, pack);
            EngineLoop.SetFocus(false);
            EngineLoop.SetFocus(true);
            if (pay) Assert.True(game.Server.MarkOrderPaid(made.id_order));
            game.RunUntil(() => Shown(told), told);
            Assert.InRange(Time.time - start, after, after + 20); // frames outrun a slow HTTP reply

            game.RunUntil(() => Time.time > start + 70, "the polling time");
            Assert.Equal(pay ? 0 : 1, Count(Core.locale["purchase_failed"]));
            Assert.Equal(pay ? 31000 : 25000, (int)Core.main.player.Credits);
        }

        /// <summary>A poll that can't reach the server ends its call: the error notice shows and
        /// the loading overlay goes off.</summary>
        [Fact]
        public void APaypalPollThatFailsToConnectEndsItsCall()
        {
            using var game = new GameHarness();
            game.LoginAs("alice", "alice123");
            Core.main.ListenForPaypalOrder("PP1", "credits_pack1");
            game.Server.Dispose();
            EngineLoop.SetFocus(false);
            EngineLoop.SetFocus(true);
            game.RunUntil(() => Core.main.loading.gameObject.activeSelf, "a poll");
            game.RunUntil(() => Shown(Core.locale["system_request_error"]), "request error notice");
            Assert.False(Core.main.loading.gameObject.activeSelf);
        }

        static int Count(string text) =>
            Object.FindObjectsOfType<Text>().Count(t => t.gameObject.activeInHierarchy && t.text == text);

        static bool Shown(string text) => Count(text) > 0;
    }
}
