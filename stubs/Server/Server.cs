// Server stand-in (not the game's real server): the socket dispatcher. It speaks the framing of
// src/AldeTra/Moss.cs and routes each action through one handler table; the handlers live in
// partial files per area (Server.Base.cs for the "_" commands, Server.Account.cs, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public class Msg
    {
        public string Action, Req;
        public string[] Args;
        public string Arg(int i) { return i < Args.Length ? Args[i] : ""; }
        public int IntArg(int i, int fallback = 0) { int v; return int.TryParse(Arg(i), out v) ? v : fallback; }

        // Moss<T>.Call sends one arg: the JsonUtility JSON of the request VO ("" when none).
        public JObject Vo()
        {
            try { return Arg(0).StartsWith("{") ? JObject.Parse(Arg(0)) : new JObject(); }
            catch (JsonException) { return new JObject(); }
        }
    }

    partial class Server
    {
        // Client frame: #MOSS#<!command!>#<!arg1&!arg2...!>#<!requestId!>#, between '|' delimiters.
        static readonly Regex FramePat = new Regex("^#MOSS#<!(.*?)!>#<!(.*)!>#<!(\\d*)!>#$", RegexOptions.Singleline);

        readonly State _state;
        readonly int _minVersion;
        readonly List<Session> _sessions = new List<Session>();
        readonly Dictionary<string, Action<Session, Msg>> _handlers = new Dictionary<string, Action<Session, Msg>>();
        readonly object _lock = new object();

        public Server(State state, int minVersion)
        {
            _state = state;
            _minVersion = minVersion;
            AddBase();
            AddAccount();
            AddClub();
            AddStore();
            AddCommunity();
            AddInfo();
            AddMatch();
            AddTraining();
            AddTour();
        }

        public static void Log(string text) { Console.WriteLine("[server] " + text); }

        // One-line JSON without '|' (the frame delimiter), as every payload must be.
        public static string Json(object o)
        {
            return JsonConvert.SerializeObject(o, Formatting.None).Replace("|", "\\u007c");
        }

        public void Open(Session s) { lock (_lock) _sessions.Add(s); }

        public void Close(Session s)
        {
            lock (_lock)
            {
                Unbind(s);
                _sessions.Remove(s);
            }
        }

        public void CloseAll()
        {
            _tourClock?.Dispose();
            lock (_lock) foreach (Session s in _sessions.ToList()) s.Abort();
        }

        public void Receive(Session s, string text)
        {
            lock (_lock)
            {
                string[] parts = (s.Pending + text).Split('|');
                s.Pending = parts[parts.Length - 1];
                for (int i = 0; i < parts.Length - 1; i++) Process(s, parts[i]);
            }
        }

        void Process(Session s, string frame)
        {
            if (frame == "") return;
            if (frame == "@") { s.Send("@|"); return; }       // heartbeat
            Match m = FramePat.Match(frame);
            if (!m.Success) { Log("bad frame: " + frame); return; }
            Msg msg = new Msg { Action = m.Groups[1].Value, Args = m.Groups[2].Value.Split("&!"), Req = m.Groups[3].Value };
            Action<Session, Msg> handler;
            if (_handlers.TryGetValue(msg.Action, out handler) && !_state.Failing.Contains(msg.Action))
            {
                try { handler(s, msg); }
                catch (Exception e) { Log(msg.Action + " failed: " + e); }
            }
            else if (msg.Action.StartsWith("API_")) Reply(s, msg, Json(new { code = -1, error = "not implemented" }));
            else Log("not implemented: " + msg.Action);
        }

        // Server frame: #MOSS#<!action!>#<!user!>#<!message!>#<!request!>#, each slot non-empty,
        // one line, no '|' inside.
        static string Frame(string action, string user, string message, string req)
        {
            if (string.IsNullOrEmpty(message)) message = action.StartsWith("_") ? "null" : "{}";
            message = message.Replace('|', '/').Replace('\n', ' ').Replace('\r', ' ');
            return "|#MOSS#<!" + action + "!>#<!" + user + "!>#<!" + message + "!>#<!" + (req == "" ? "0" : req) + "!>#|";
        }

        void Reply(Session s, Msg m, string message, string action = null)
        {
            s.Send(Frame(action ?? m.Action, s.UserString(), message, m.Req));
        }

        // Unprompted message: request id 0, which the client never issues, so no old callback fires.
        static void Push(Session to, string action, string user, string message)
        {
            to.Send(Frame(action, user, message, "0"));
        }

        IEnumerable<Session> InRoom(string room, Session except = null)
        {
            return _sessions.Where(x => x.Account != null && x.Room == room && x != except);
        }

        Session Online(int accountId) { return _sessions.FirstOrDefault(x => x.Account != null && x.Account.id == accountId); }

        // Moves a logged-in user between rooms, telling both rooms.
        void MoveTo(Session s, string room)
        {
            if (s.Room == room) return;
            if (s.Account != null && s.Room != "")
                foreach (Session o in InRoom(s.Room, s)) Push(o, "USER_LEAVE_ROOM", s.UserString(), Json(new { room = s.Room }));
            s.Room = room;
            if (s.Account != null && room != "")
                foreach (Session o in InRoom(room, s)) Push(o, "USER_JOIN_ROOM", s.UserString(), Json(new { room }));
        }

        // Logs the socket in as an account. A session already holding that account is told
        // "doublelogin" and its socket dropped (MainController.OnDoubleLogin awaits that error).
        void Bind(Session s, Account a, string room)
        {
            Session old = Online(a.id);
            if (old != null && old != s)
            {
                Push(old, "_connect", old.UserString(), "doublelogin");
                Unbind(old);
                old.Abort();
            }
            if (s.Account != a)
            {
                Unbind(s);
                s.Account = a;
                s.Data = Session.UserData(a);
                s.Available = true;
                s.Status = "";
            }
            MoveTo(s, room == "" ? "main" : room);
        }

        void Unbind(Session s)
        {
            LeavePlay(s);
            MoveTo(s, "");
            s.Account = null;
            s.Data = new JObject();
        }
    }
}
