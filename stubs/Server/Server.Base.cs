// Server stand-in (not the game's real server): the base "_" commands of Moss<T> (src/AldeTra/Moss.cs).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    partial class Server
    {
        static readonly Random Rand = new Random();

        void AddBase()
        {
            _handlers["_token"] = (s, m) => { s.Token = Guid.NewGuid().ToString("N"); Reply(s, m, s.Token); };
            _handlers["_validateVersion"] = (s, m) => Reply(s, m, m.IntArg(0) >= _minVersion ? "ok" : "error");
            _handlers["_serverTime"] = (s, m) => Reply(s, m, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString());
            _handlers["_connect"] = Connect;
            _handlers["_disconnect"] = (s, m) => { Reply(s, m, "ok"); Unbind(s); };
            _handlers["_joinRoom"] = (s, m) => { MoveTo(s, Clean(m.Arg(0))); Reply(s, m, s.Room == "" ? "null" : s.Room); };
            _handlers["_updateStatus"] = (s, m) =>
            {
                s.Status = m.Arg(0) == "null" ? "" : Clean(m.Arg(0));
                Reply(s, m, s.Status == "" ? "null" : s.Status);
            };
            _handlers["_updateAvailability"] = (s, m) => { s.Available = m.Arg(0) == "1"; Reply(s, m, s.Available ? "1" : "0"); };
            _handlers["_setData"] = (s, m) =>
            {
                int n;
                if (m.Arg(1) == "") s.Data.Remove(m.Arg(0));
                else s.Data[m.Arg(0)] = m.Arg(0) == "countryCode" && int.TryParse(m.Arg(1), out n) ? n : (JToken)Clean(m.Arg(1));
                Reply(s, m, "ok");
            };
            _handlers["_getUser"] = GetUser;
            _handlers["_getUsers"] = GetUsers;
            _handlers["_getUsersCount"] = (s, m) => Reply(s, m, InRoom(RoomArg(s, m.Arg(0))).Count().ToString());
            _handlers["_randomPlayer"] = (s, m) =>
            {
                Session[] free = InRoom(RoomArg(s, m.Arg(0)), s).Where(x => x.Available).ToArray();
                Reply(s, m, free.Length == 0 ? "null" : free[Rand.Next(free.Length)].UserString());
            };
            _handlers["_invoke"] = (s, m) =>
            {
                int id;
                Session to = int.TryParse(m.Arg(0), out id) ? Online(id) : null;
                if (to != null) Push(to, m.Arg(2), s.UserString(), m.Arg(3));
                Reply(s, m, to != null ? "ok" : "error");
            };
            _handlers["_invokeOnRoom"] = (s, m) =>
            {
                foreach (Session o in InRoom(RoomArg(s, m.Arg(0)), s)) Push(o, m.Arg(1), s.UserString(), m.Arg(2));
                Reply(s, m, "ok");
            };
            _handlers["_invokeOnAll"] = (s, m) =>
            {
                foreach (Session o in _sessions.Where(x => x.Account != null && x != s)) Push(o, m.Arg(0), s.UserString(), m.Arg(1));
                Reply(s, m, "ok");
            };
            _handlers["_setTimeOut"] = (s, m) => Reply(s, m, m.IntArg(0, -1) >= 0 ? "ok" : "error");
            _handlers["_log"] = (s, m) => { Log("client " + s.Id + ": " + m.Arg(0)); Reply(s, m, "ok"); };
            _handlers["_ping"] = (s, m) => Reply(s, m, "ok", "_pong");
            _handlers["_pong"] = (s, m) => { };     // a client's answer to a "_ping" another user invoked on it
        }

        static string RoomArg(Session s, string room) { return room == "" ? s.Room : room; }

        // Drops the user-slot ("&;") and list ("&!") delimiters from text that goes into a user string.
        static string Clean(string text) { return text.Replace("&;", "").Replace("&!", ""); }

        // _connect args: id, room, status, login, pass, uLogin JSON ({method, id, token}).
        void Connect(Session s, Msg m)
        {
            string method = (string)new Msg { Args = new[] { m.Arg(5) } }.Vo()["method"] ?? "";
            Account a = Authenticate(s, method, m.Arg(3), m.Arg(4));
            if (a == null)
            {
                // Refused: the socket stays open and anonymous (the login screen sends _setTimeOut on
                // it next); "_connect ok" restores Moss.IsConnected, which a new login waits for.
                Reply(s, m, "auth_error");
                Push(s, "_connect", s.UserString(), "ok");
                return;
            }
            Bind(s, a, m.Arg(1));
            s.Status = Clean(m.Arg(2));
            Log("connect " + a.id + " (" + a.username + ", " + (method == "" ? "normal" : method) + ")");
            Reply(s, m, "ok");
        }

        void GetUser(Session s, Msg m)
        {
            int id = m.IntArg(0);
            Session on = Online(id);
            Account a = on != null ? on.Account : _state.Find(id);
            Reply(s, m, on != null ? on.UserString() : a != null ? Session.OfflineUserString(a, m.Arg(1)) : m.Arg(0) + "&;" + m.Arg(1) + "&;&;off&;0&;{}");
        }

        // _getUsers args: room, limit (0 = all), page (from 0), available (0 all, 1 free, 2 busy),
        // search "key,value" on the user data. Users are joined by "&!"; an empty list is "&!"
        // because the client drops a frame whose message slot is empty.
        void GetUsers(Session s, Msg m)
        {
            int limit = m.IntArg(1), page = Math.Max(0, m.IntArg(2)), available = m.IntArg(3);
            string[] search = m.Arg(4).Split(',');
            var users = InRoom(RoomArg(s, m.Arg(0)), s)
                .Where(x => available == 0 || x.Available == (available == 1))
                .Where(x => search.Length < 2 || ((string)x.Data[search[0]] ?? "").IndexOf(search[1], StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(x => x.UserString());
            if (limit > 0) users = users.Skip(page * limit).Take(limit);
            string list = string.Join("&!", users);
            Reply(s, m, list == "" ? "&!" : list);
        }
    }
}
