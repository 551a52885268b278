// Server stand-in (not the game's real server): store actions (MossActions GET_ADDONS, BUY_ADDON,
// BUY_ADDON_SHOES, BUY_ADDON_EQUIPMENT, IAP_NEW_ORDER) and the PayPal actions of the HTTP API
// (PurchasesAction). No store or PayPal is asked: an in-app receipt is never found paid, and a
// PayPal order stays unpaid unless a test marks it paid (StandInServer.MarkOrderPaid).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    partial class Server
    {
        const int INAPP_ERR_INVALID_TOKEN = 1, INAPP_ERR_INVALID_PURCHASE = 4;     // MossErrors

        class PaypalOrder
        {
            public string id;
            public Account user;
            public JToken pack;         // the credits pack of the game data
            public bool paid;
        }

        readonly Dictionary<string, PaypalOrder> _orders = new Dictionary<string, PaypalOrder>();

        void AddStore()
        {
            _handlers["API_GET_ADDONS"] = (s, m) => UserReply(s, m, (a, vo) => new { code = 0, data = Inventory(a) });
            _handlers["API_BUY_ADDON"] = (s, m) => UserReply(s, m, (a, vo) => Buy(a, "addons", Str(vo, "id_addon"), item =>
            {
                Owned o = a.addons.FirstOrDefault(x => x.id == (int)item["id"]);
                if (o == null) a.addons.Add(o = new Owned { id = (int)item["id"] });
                o.quantity += (int)item["quantity"];
                return a.addons.Select(x => new { x.quantity, id_addon = x.id, id_addon_type = _state.AddonType(x.id) }).ToArray();
            }));
            // The pair bought is worn first (the client keeps only that one); uses of the same pair add up.
            _handlers["API_BUY_ADDON_SHOES"] = (s, m) => UserReply(s, m, (a, vo) => Buy(a, "addons_shoes", Str(vo, "id_addon"), item =>
            {
                Owned o = a.shoes.FirstOrDefault(x => x.id == (int)item["id"]) ?? new Owned { id = (int)item["id"] };
                a.shoes.Remove(o);
                a.shoes.Insert(0, o);
                o.quantity += (int)item["quantity"];
                return new[] { new { o.quantity, id_shoes = o.id } };
            }));
            // The kit bought is worn (first in the list); the one worn already can't be bought.
            _handlers["API_BUY_ADDON_EQUIPMENT"] = (s, m) => UserReply(s, m, (a, vo) => Buy(a, "addons_equipment", Str(vo, "id_addon"), item =>
            {
                a.equipment.Remove((int)item["id"]);
                a.equipment.Insert(0, (int)item["id"]);
                return new[] { new { quantity = 1, id_equipment = (int)item["id"] } };
            }, item => a.equipment.FirstOrDefault() == (int)item["id"]));
            _handlers["API_IAP_NEW_ORDER"] = (s, m) => UserReply(s, m, IapNewOrder);
        }

        // UserGetAddonsInnerResponseVO (the same lists as the login record).
        object Inventory(Account a)
        {
            return new
            {
                addons = a.addons.Select((o, i) => new { id_user = a.id, id_addon = o.id, o.quantity, id = i + 1, id_addon_type = _state.AddonType(o.id) }),
                shoes = a.shoes.Select(o => new { id_user = a.id, o.quantity, o.id }),
                equipment = a.equipment.Select(e => new { id_user = a.id, id = e })
            };
        }

        // BuyAddonResponseVO: the price of the game data is taken, then data.addons holds what
        // the client applies (every owned add-on, or the shoes / kit bought).
        object Buy(Account a, string section, string id, System.Func<JToken, object> give, System.Func<JToken, bool> owned = null)
        {
            JToken item = Item(section, id);
            if (item == null) return new { code = -1 };
            if (owned != null && owned(item)) return new { code = ERR_ALREADY };
            int price = (int)item["price"];
            if (a.credits < price) return new { code = ERR_NOT_ENOUGH_CREDITS };
            Book(a, ACT_STORE, -price, (string)item["name"]);
            return new { code = 0, data = new { a.credits, addons = give(item) } };
        }

        // IapVO {platform, token (the store receipt), productId}. No store can confirm a receipt
        // here, so a well-formed one for a known pack is answered as not a valid purchase.
        object IapNewOrder(Account a, JObject vo)
        {
            string product = Str(vo, "productId");
            bool known = _state.Catalog["credits"].Any(x => (string)x["iap_android"] == product || (string)x["iap_ios"] == product);
            JObject receipt = new Msg { Args = new[] { Str(vo, "token") } }.Vo();
            int code = Str(receipt, "TransactionID") == "" ? INAPP_ERR_INVALID_TOKEN : INAPP_ERR_INVALID_PURCHASE;
            Log("in-app order of " + a.id + " for " + (known ? product : "unknown product " + product) + " refused: not paid");
            return new { code, data = "" };
        }

        // Api.doCall's form POST: an APIResponseModel (code 1 = success) with "values" last, as
        // APIResponseModel.GetValueAsString reads it.
        public string Api(IDictionary<string, string> form)
        {
            string Field(string k) { string v; return form.TryGetValue(k, out v) ? v : ""; }
            lock (_lock)
            {
                int id;
                Account a = int.TryParse(Field("id_user"), out id) ? _state.Find(id) : null;
                object values;
                if (a == null) values = null;
                else if (Field("action") == "paypal_new_order") values = PaypalNewOrder(a, Field("pack"));
                else if (Field("action") == "paypal_confirm_order") values = PaypalConfirm(a, Field("id_order"));
                else values = null;
                return Json(new { code = values == null ? 0 : 1, msg = values == null ? "unknown action, user or pack" : "", queries = 0, query = "", values = values ?? new { } });
            }
        }

        // PaypalVO. The pack may be given by its id or its store id; it is answered with the store
        // id, which MainController looks packs up by (GameData.GetCreditsById).
        object PaypalNewOrder(Account a, string pack)
        {
            JToken p = _state.Catalog["credits"].FirstOrDefault(x => (string)x["id"] == pack || (string)x["iap_android"] == pack);
            if (p == null) return null;
            PaypalOrder o = new PaypalOrder { id = "PP" + (_orders.Count + 1), user = a, pack = p };
            _orders[o.id] = o;
            Log("paypal order " + o.id + " of " + a.id + " for pack " + (string)p["id"]);
            return PaypalVO(o, int.Parse((string)p["credits"]));
        }

        object PaypalVO(PaypalOrder o, int credits)
        {
            return new
            {
                id_order = o.id, pack = (string)o.pack["iap_android"], amount = ((double)o.pack["price"]).ToString("0.00", CultureInfo.InvariantCulture),
                account = o.user.email, url = "", credits
            };
        }

        // PaypalOrderVO: VERIFIED once paid, PENDING while not, INVALID for another user's or an unknown order.
        object PaypalConfirm(Account a, string orderId)
        {
            PaypalOrder o;
            if (!_orders.TryGetValue(orderId, out o) || o.user != a) return new { paid = 0, status = "INVALID" };
            return new { paid = o.paid ? 1 : 0, status = o.paid ? "VERIFIED" : "PENDING", a.credits };
        }

        // A test's own call: the order is paid, its credits are given once, and the user's socket
        // is told with "paypalbuy" (MainController.PAYPAL_BUY, the new credit total).
        public bool MarkOrderPaid(string orderId)
        {
            lock (_lock)
            {
                PaypalOrder o;
                if (orderId == null || !_orders.TryGetValue(orderId, out o) || o.paid) return false;
                o.paid = true;
                Book(o.user, ACT_CREDITS, int.Parse((string)o.pack["credits"]), "PayPal " + o.id);
                Session on = Online(o.user.id);
                if (on != null) Push(on, "paypalbuy", on.UserString(), Json(PaypalVO(o, o.user.credits)));
                return true;
            }
        }
    }
}
