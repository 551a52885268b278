// Server stand-in (not the game's real server): one client socket and the Moss user it carries.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServerStandIn
{
    public class Session
    {
        readonly WebSocket _socket;
        readonly Action _drop;                  // ends the connection under the socket
        readonly object _sendLock = new object();

        public Account Account;                 // null until a login binds one
        public string Room = "", Status = "", Token = "", Pending = "";
        public bool Available = true;
        public JObject Data = new JObject();    // PQMossUserVO: countryCode, clubName, division

        public Session(WebSocket socket, Action drop = null) { _socket = socket; _drop = drop; }

        public string Id { get { return Account == null ? "0" : Account.id.ToString(); } }

        // The user slot Moss<T>.User.Parse reads: id&;room&;status&;on|off&;1|0&;<PQMossUserVO json>.
        public string UserString()
        {
            return string.Join("&;", Id, Room, Status, "on", Available ? "1" : "0", Data.ToString(Formatting.None));
        }

        public static string OfflineUserString(Account a, string room)
        {
            return string.Join("&;", a.id, room, "", "off", "0", UserData(a).ToString(Formatting.None));
        }

        public static JObject UserData(Account a)
        {
            return new JObject { ["countryCode"] = a.id_country, ["clubName"] = a.club_name, ["division"] = a.id_division.ToString() };
        }

        public void Send(string text)
        {
            lock (_sendLock)
            {
                if (_socket.State != WebSocketState.Open) return;
                try { _socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult(); }
                catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException) { }
            }
        }

        public void Abort() { _socket.Abort(); _drop?.Invoke(); }
    }
}
