/*
 * Runs a client for a text protocol over a BestHTTP WebSocket. Init opens the socket and Connect
 * logs a user in. The other public and protected methods send commands through _SendMessage, which
 * frames each as |#MOSS#<!command!>#<!args!>#<!requestId!>#| and may store a callback under the
 * request id. Incoming frames are split on '|', matched by _processPat and dispatched in
 * _OnMessage to the Action events and to the stored callback, which is then cleared. Per-user data
 * of type T travels as JSON inside User records, and ping, pong and heartbeat timers share the one
 * connection.
 */
using System;
using UnityEngine;
using BestHTTP.WebSocket;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;

namespace AldeTra
{
    /// <summary>
    /// T is the type of each user's custom data, and it must be readable by JsonUtility because
    /// User.Parse builds it with FromJson.
    /// </summary>
    public class Moss<T> : MonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Status strings the server returns in the message field. _OnMessage compares against them
        /// exactly, so they must match the server's spelling.
        /// </summary>
        public const string OK = "ok";
        public const string ERROR = "error";
        public const string WAITING = "waiting";
        public const string DOUBLE_LOGIN = "doublelogin";
        public const string ALREADY_LOGIN = "alreadyLogin";
        public const string NULL = "null";
        public const string ON = "on";
        public const string OFF = "off";
        /// <summary>
        /// Availability travels as "1" or "0" in both directions: UpdateAvailability sends it and
        /// User.Parse reads it.
        /// </summary>
        public const string AVAILABLE = "1";
        public const string UNAVAILABLE = "0";
        public const string AUTH_ERROR = "auth_error";
        public const string AUTH_REQUIRED = "auth_required";

        public const string ROOM_FULL_ERROR = "room_full_error";
        public const string ROOM_NOT_AVAILABLE = "room_not_available";

        /// <summary>
        /// Separates arguments inside one outgoing frame and separates user records in a _getUsers
        /// reply. It differs from User.MESSAGE_DELIMITER, which separates fields within a single
        /// record.
        /// </summary>
        public const string MESSAGE_DELIMITER = "&!";

        public static readonly int GET_USERS_ALL = 0;
        public static readonly int GET_USERS_AVAILABLE = 1;
        public static readonly int GET_USERS_BUSY = 2;

        #endregion

        /// <summary>
        /// Set by the _serverTime reply to server seconds minus the local timestamp, and stays 0
        /// until GetServerTime gets an answer.
        /// </summary>
        public long timeStampDifference = 0;

        #region properties
        /// <summary>
        /// These read _user, which is null until Connect runs, so they need Connect first.
        /// </summary>
        public string Id { get { return _user.id; } }
        public string Room { get { return _user.room; } }
        public string Status { get { return _user.status; } }
        public bool IsAvailable { get { return _user.available; } }


        public bool IsConnected { get { return _isConnected; } }
        /// <summary>
        /// True only while a socket object exists and reports open. Every send and every timer loop
        /// checks it.
        /// </summary>
        public bool HasServerConnection { get { return (_webSocket != null && _webSocket.IsOpen); } }
        public bool IsInitialized { get { return _initialized; } }

        #endregion

        #region events
        public System.Action connectEvent;
        public System.Action waitingEvent;
        public System.Action loggedInEvent;
        public System.Action loggedOutEvent;

        public System.Action openEvent;
        public System.Action closeEvent;
        public System.Action loginAuthError;
        public System.Action versionValidationError;
        public System.Action<string> errorEvent;
        public System.Action disconnectEvent;
        public System.Action doubleLoginEvent;
        public System.Action alreadyLoginEvent;
        public System.Action<string, string, User> messageEvent;
        public System.Action<string> statusUpdatedEvent;
        public System.Action<string> availabilityUpdatedEvent;
        public System.Action<User> userEvent;
        public System.Action<List<User>> usersEvent;
        public System.Action<int> usersCountEvent;
        public System.Action<bool> invokeEvent;
        #endregion

        #region fields

        /// <summary>
        /// Maps request ids to caller callbacks. After a reply is handled its entry is set to null
        /// rather than removed, so the dictionary keeps one key per request that had a callback.
        /// </summary>
        private Dictionary<int, System.Action<object[]>> _reqCallback = new Dictionary<int, System.Action<object[]>>();

        /// <summary>
        /// Command names Call refuses. IsMatch finds them anywhere in the text, so "catalog" is
        /// rejected because it contains "log".
        /// </summary>
        Regex _commandsPat = new Regex("connect|waiting|disconnect|updateStatus|getUser|getUsers|getUsersCount|invoke|invokeOnRoom|invokeOnAll|setTimeOut|ping|pong|randomPlayer|setData|log");
        /// <summary>
        /// Matches a whole incoming frame with four fields: action, user record, message and
        /// request id. Splitting on this pattern returns the empty text before and after the match
        /// plus the four captures, six items in all, and _OnMessage relies on that count.
        /// </summary>
        Regex _processPat = new Regex("^#MOSS#<!(.+)!>#<!(.*)!>#<!(.*)!>#<!(.*)!>#$");
        
        /// <summary>
        /// Millisecond values meant for SetSocketTimeOut.
        /// </summary>
        public static readonly int SOCKET_TIMEOUT_DISABLED = 60000;
        public static readonly int SOCKET_TIMEOUT_DEFAULT = 10000;

        /// <summary>
        /// Separates frames on the wire: _SendMessage wraps each outgoing frame in it, and
        /// _OnMessageReceived splits incoming text on it.
        /// </summary>
        const char _SOCKET_DELIMITER = '|';
        /// <summary>
        /// A bare frame with this text is the heartbeat reply, and _OnMessage handles it before any
        /// pattern matching.
        /// </summary>
        const string _PING_CHARACTER = "@";
        
        /// <summary>
        /// All in seconds. _pingDelay is the ping interval, _pongDelay is the silence allowed
        /// before a disconnect, and _secondsSincePong is the count PongTimer keeps and a _pong
        /// reply resets.
        /// </summary>
        float _pingDelay = 0, _pongDelay = 0, _secondsSincePong = 0;
        Coroutine _pingTimer, _pongTimer;
        
        bool _isConnected;
        
        string _host;
        int _port;
        bool _initialized;
        /// <summary>
        /// Incremented before each send, so the first request id is 2.
        /// </summary>
        int _request = 1;

        protected User _user;

        WebSocket _webSocket;
        string _lastMessage;

        /// <summary>
        /// In seconds. _OnOpen turns it into the socket's ping frequency in milliseconds.
        /// </summary>
        float _socketTimeout = 0;

        public bool debug = false;

        [Serializable]
        public class User
        {
            /// <summary>
            /// Separates the six fields of one user record, unlike the outer MESSAGE_DELIMITER,
            /// which separates records.
            /// </summary>
            public static readonly string[] MESSAGE_DELIMITER = new string[] { "&;" };

            public string id = "0";
            public string room;
            public string status;
            public bool online = true;
            public bool available = true;
            public T data;

            public User(string id = "0", string room = "", string status = "")
            {
                this.id = id;
                this.room = room;
                this.status = status;
            }

            /// <summary>
            /// Expects id, room, status, online, available and JSON data in that order, and any
            /// other field count leaves the object unchanged. For example,
            /// "7&amp;;lobby&amp;;idle&amp;;on&amp;;0&amp;;{}" gives id 7, online true and
            /// available false, and an empty id becomes "0".
            /// </summary>
            public void Parse(string msg)
            {
                string[] messages = msg.Split(MESSAGE_DELIMITER, StringSplitOptions.None);
                if (messages.Length != 6)
                    return;
                id = (!string.IsNullOrEmpty(messages[0])) ? messages[0] : "0";
                room = messages[1];
                status = messages[2];
                online = messages[3] == ON;
                available = messages[4] == AVAILABLE;
                // The sixth field must be JSON that fits T.
                data = JsonUtility.FromJson<T>(messages[5]);
            }

            public override string ToString()
            {
                return "id:" + id + " room:" + room + " online:" + online;
            }
        }

        #endregion


        #region implementation

        /// <summary>
        /// Can be called again: it warns, discards any existing socket and opens a new one.
        /// socketTimeout sets the socket's ping frequency in _OnOpen. socketPongTimeout only stores
        /// _pongDelay and does not start PongTimer; the PongTimeout setter is what starts it.
        /// </summary>
        public virtual void Init(string host, int port, float socketTimeout = 0, float socketPongTimeout=0)
        {
            if (_initialized)
                Log.doLogWarning("Moss was already initiated!");
            _host = host;
            _port = port;
            _socketTimeout = socketTimeout;
            _pongDelay = socketPongTimeout;

            // The address is the configured scheme from Core.settings followed directly by host, a
            // colon and the port.
            Uri uriAddress = new Uri(Core.settings.ServerScheme() + _host + ":" + _port);

            Log.doLog(uriAddress.AbsoluteUri);

            // Handlers are removed before closing, so the old socket's close or error callback
            // cannot run _OnClosed or _OnError and null out the socket created below.
            if (_webSocket != null)
            {
                ShutdownEvents();
                _webSocket.Close();
                _webSocket = null;
            }

            _webSocket = new WebSocket(uriAddress);

            // we should add the proxy to our request
            if (BestHTTP.HTTPManager.Proxy != null)
            {
                // Copies the global proxy's address and credentials into a new proxy for this
                // socket's request.
                _webSocket.InternalRequest.Proxy = new BestHTTP.HTTPProxy(BestHTTP.HTTPManager.Proxy.Address, BestHTTP.HTTPManager.Proxy.Credentials, false);
            }

            // Handlers are attached before Open so that _OnOpen runs when the connection opens.
            ListenToEvents();

            // Clears any partial frame left over from a previous socket.
            _lastMessage = string.Empty;
            _webSocket.Open();

            _initialized = true;
        }

        void ListenToEvents()
        {
            _webSocket.OnOpen += _OnOpen;
            _webSocket.OnMessage += _OnMessageReceived;
            _webSocket.OnClosed += _OnClosed;
            _webSocket.OnError += _OnError;
        }

        /// <summary>
        /// Must mirror ListenToEvents handler for handler, so a discarded socket keeps no handlers
        /// pointing at this component.
        /// </summary>
        void ShutdownEvents()
        {
            if (_webSocket == null)
                return;

            _webSocket.OnOpen -= _OnOpen;
            _webSocket.OnMessage -= _OnMessageReceived;
            _webSocket.OnClosed -= _OnClosed;
            _webSocket.OnError -= _OnError;
        }

        /// <summary>
        /// Enable timers to ping the server
        /// </summary>
        public float SocketTimeoutTimer
        {
            set {
                // Only a positive value restarts the ping loop. Zero or a negative value leaves
                // the current timer and delay unchanged.
                if (value > 0)
                {
                    if (_pingTimer != null) StopCoroutine(_pingTimer);
                    _pingDelay = value;
                    _pingTimer = StartCoroutine(PingTimer());
                }
            }
            get { return _pingDelay; }
        }

        /// <summary>
        /// Enable timers to receive latest ping pong
        /// </summary>
        public float PongTimeout
        {
            set {
                // A positive value restarts the countdown from zero, and other values are ignored.
                if (value > 0)
                {
                    if (_pongTimer != null) StopCoroutine(_pongTimer);
                    _pongDelay = value;
                    _secondsSincePong = 0;
                    _pongTimer = StartCoroutine(PongTimer());
                }
            }
            get { return _pongDelay; }
        }

        /// <summary>
        /// Counts whole real-time seconds without a _pong reply, and once the count exceeds
        /// _pongDelay it disconnects and starts counting again. With a delay of 5, six silent
        /// seconds trigger Disconnect. The loop ends when the socket is no longer open.
        /// </summary>
        IEnumerator PongTimer()
        {
            while (HasServerConnection)
            {
                yield return new WaitForSecondsRealtime(1);
                _secondsSincePong++;
                if (_secondsSincePong > _pongDelay)
                {
                    _secondsSincePong = 0;
                    Disconnect();
                }
            }
        }
        /// <summary>
        /// Sends _ping every _pingDelay real-time seconds until the socket closes. The server's
        /// _pong reply is what resets PongTimer's count.
        /// </summary>
        IEnumerator PingTimer()
        {
            while (HasServerConnection)
            {
                yield return new WaitForSecondsRealtime(_pingDelay);
                _SendMessage("_ping");
            }
        }

        /// <summary>
        /// Sends the text as is, with no frame markup or request id. The heartbeat uses it.
        /// </summary>
        void _SendRawMessage(string message)
        {
            if (!HasServerConnection)
                return;
            _webSocket.Send(message);
        }
        /// <summary>
        /// Does nothing when the socket is not open, so no request id is used and no callback is
        /// stored. Arguments are joined with MESSAGE_DELIMITER: command "_setData" with args "k"
        /// and "v" under request 5 becomes
        /// |#MOSS#&lt;!_setData!&gt;#&lt;!k&amp;!v!&gt;#&lt;!5!&gt;#|.
        /// </summary>
        void _SendMessage(string command = "", Action<object[]> callback = null, params string[] args)
        {
            if (!HasServerConnection)
            {
                return;
            }

            _request++;

            // Only requests with a callback get an entry. The reply carries the id back so that
            // ReqCallback can find it.
            if (callback != null)
                _reqCallback[_request] = callback;

            string message = _SOCKET_DELIMITER + "#MOSS#<!"+command+"!>#<!" + string.Join(MESSAGE_DELIMITER, args) + "!>#<!" + _request +"!>#"+ _SOCKET_DELIMITER;
            if (debug)
                Log.doLog("[SEND]" + message);

            _webSocket.Send(message);
        }


        public void GetServerTime(){
            // The reply is handled by the _serverTime case in _OnMessage, which sets
            // timeStampDifference and restarts Core.main.ServerTime.
            Call("_serverTime");
        }

        /// <summary>
        /// Sends message to the server, to check if it is still connected.
        /// So we must receive a pong message back, if not, a socket error event will be thrown
        /// </summary>
        public void ping()
        {
            _SendMessage("_ping");
        }


        /// <summary>
        /// Start connection process, the default room is mains
        /// </summary>
        /// <param name="id">The unique id to identify a user</param>
        /// <param name="room">Instead of use a parameter, we should use the method "SetRoom" to join after connection</param>
        /// <param name="status">Additional status, usalist with a boolean to indentify if connected</param>
        /// <param name="login">Login to be authenticated, may be allowed to choose different room, or set some blocked status</param>
        /// <param name="pass">Pass key to allowd login</param>
        /// <param name="data">Data to be sent</param>
        protected void Connect(string id, string room, string status = "", string login = "", string pass = "", string data = "", object uLogin=null, Action<object[]> callback = null)
        {
            Log.doLog("Connect to MOSS: _isConnected: "+_isConnected+" ,HasServerConnection: "+HasServerConnection);
            // Stores the user locally before the server answers. The requested room is kept only
            // here, while the server is sent "main".
            _user = new User(id, room, status);
            // The reply arrives as _connect, and its message sets _isConnected.
            _SendMessage("_connect", callback, id, "main", status, login, pass, JsonUtility.ToJson(uLogin));
        }

        /// <summary>
        /// Going away from the server.
        /// </summary>
        public void Disconnect()
        {
            // Stops the heartbeat first so it does not count missed beats while the session ends.
            StopHeartbeat();
            _SendMessage("_disconnect");
        }

        /// <summary>
        /// go to different room
        /// </summary>
        /// <param name="id_room"></param>
        public void JoinRoom(string id_room, Action<object[]> callback = null)
        {
            _SendMessage("_joinRoom", callback, id_room);
        }

        /// <summary>
        /// Change the user status
        /// </summary>
        /// <param name="status"></param>
        public void UpdateStatus(string status, Action<object[]> callback = null)
        {
            _SendMessage("_updateStatus", callback, status);
        }

        /// <summary>
        /// Available users can be connected to other users. Use this to prevend others connecting
        /// </summary>
        /// <param name="status"></param>
        public void UpdateAvailability(bool status, Action<object[]> callback = null, bool force=false)
        {
            // Sends only when the value changes or force is set, and updates the local flag at
            // once without waiting for the reply.
            if(_user.available != status || force)
            {
                _SendMessage("_updateAvailability", callback, status ? AVAILABLE : UNAVAILABLE);
                _user.available = status;
            }
            
        }


        /// <summary>
        /// Retrieve user information
        /// </summary>
        /// <param name="id"></param>
        /// <param name="room"></param>
        public void GetUser(string id, string room = "", Action<object[]> callback = null)
        {
            // An empty room falls back to the current user's room, so Connect must have run first.
            _SendMessage("_getUser", callback, id, string.IsNullOrEmpty(room) ? _user.room : room);
        }

        /// <summary>
        /// Retrieve Users
        /// </summary>
        /// <param name="room"></param>
        /// <param name="limit"></param>
        /// <param name="page"></param>
        /// <param name="available"></param>
        public void GetUsers(string room, int limit, int page, int available, Dictionary<string, string> search, Action<object[]> callback = null)
        {
            // Flattens the search pairs into key,value,key,value. For example, {level:3,
            // mode:duel} becomes "level,3,mode,duel", in the dictionary's key order.
            string searchString = string.Empty;

            if (search != null)
            {
                foreach (string skey in search.Keys)
                {
                    searchString += (searchString.Length > 0 ? "," : "") + skey + "," + search[skey];
                }
            }
            _SendMessage("_getUsers", callback, string.IsNullOrEmpty(room) ? _user.room : room, limit.ToString(), page.ToString(), available.ToString(), searchString);
        }


        /// <summary>
        /// Store data about a user. The data will be removed on disconnect.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetData(string key, string value, Action<object[]> callback = null)
        {
            _SendMessage("_setData", callback, key, value);
        }

        public void SetDataMulti(System.Collections.IDictionary args)
        {
            // Sends one _setData request per entry, without callbacks, converting keys and values
            // with ToString.
            foreach (var key in args.Keys)
            {
                SetData(key.ToString(), args[key].ToString());
            }
        }

        /// <summary>
        /// Remove the data bount to a user
        /// </summary>
        public void RemoveData(string key, Action<object[]> callback = null)
        {
            // Removal is a _setData with an empty value.
            _SendMessage("_setData", callback, key, string.Empty);
        }

        /// <summary>
        /// Retrieve Users count in the room
        /// </summary>
        /// <param name="room"></param>
        /// <param name="options"></param>
        public void GetUsersCount(string room = "", Action<object[]> callback = null)
        {
            _SendMessage("_getUsersCount", callback, string.IsNullOrEmpty(room) ? _user.room : room);
        }

        /// <summary>
        /// retrieve a random player (available)
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="room"></param>
        /// <param name="options"></param>
        public void RandomPlayer(string room = "", Action<object[]> callback = null)
        {
            _SendMessage("_randomPlayer", callback, string.IsNullOrEmpty(room) ? _user.room : room);
        }

        /// <summary>
        /// Ping user
        /// </summary>
        /// <param name="id"></param>
        /// <param name="room"></param>
        public void PingUser(string id, string room = "", Action<object[]> callback = null)
        {
            // Sent as an _invoke to the target user with _ping as the command, so the reply goes
            // through the invoke case.
            _SendMessage("_invoke", callback, id, (string.IsNullOrEmpty(room)) ? _user.room : room, "_ping");
        }



        /// <summary>
        /// Invoke other user actions
        /// </summary>
        /// <param name="id"></param>
        /// <param name="command"></param>
        /// <param name="values"></param>
        /// <param name="room"></param>
        protected void Invoke(string id, string command, object values = null, string room = null, Action<object[]> callback = null)
        {
            // values are serialized with JsonUtility, and null sends an empty string.
            _SendMessage("_invoke", callback, id, (string.IsNullOrEmpty(room)) ? _user.room : room, command, (values != null) ? JsonUtility.ToJson(values) : string.Empty);
        }

        /// <summary>
        /// Sends a message to all users connected to the server
        /// </summary>
        /// <param name="command"></param>
        /// <param name="values"></param>
        protected void InvokeOnRoom(string command, object values = null, string room = null, Action<object[]> callback = null)
        {
            _SendMessage("_invokeOnRoom", callback, (string.IsNullOrEmpty(room)) ? _user.room : room, command, (values != null) ? JsonUtility.ToJson(values) : string.Empty);
        }

        /// <summary>
        /// Sends a message to all users connected to the server
        /// </summary>
        /// <param name="command"></param>
        /// <param name="values"></param>
        protected void InvokeOnAll(string command, object values = null, Action<object[]> callback = null)
        {
            _SendMessage("_invokeOnAll", callback, command,  (values != null) ? JsonUtility.ToJson(values) : string.Empty);
        }

        /// <summary>
        /// Update the time out on the server side, to handle different connection bitrates.
        /// we must use only with parameter "socket_timeout"
        /// Use SOCKET_TIMEOUT_DISABLED to disabled timeout
        /// and SOCKET_TIMEOUT_DEFAULT to rest the default to 10 secs
        /// </summary>
        /// <param name="users"></param>
        /// <param name="options"></param>
        public void SetSocketTimeOut(int milliseconds, Action<object[]> callback = null)
        {
            if (debug)
                Log.doLog("send time out : " + milliseconds);
            // The value is sent as a decimal string.
            _SendMessage("_setTimeOut", callback, milliseconds.ToString());
        }

        /// <summary>
        /// Sends a message to server to be shown in the command terminal
        /// </summary>
        /// <param name="values"></param>
        public void LogMessage(object values)
        {
            // A string is sent unchanged, and any other object is serialized to JSON first.
            _SendMessage("_log", null, (values is string) ? (string)values : JsonUtility.ToJson(values));
        }


        /// <summary>
        /// Call the server
        /// </summary>
        /// <param name="values"></param>
        protected void Call(string command, object values = null, Action<object[]> callback = null)
        {
            // Guards custom commands against the reserved pattern. Names that the pattern does not
            // contain, such as _token or _serverTime, still pass.
            if (_commandsPat.IsMatch(command))
            {
                Log.doLogWarning("The command '" + command + "' is reserved!!");
                return;
            }
            _SendMessage(command, callback, (values != null) ? JsonUtility.ToJson(values) : string.Empty);
        }

        private void RemoveReqCallback(string request)
        {
            // A non-numeric id is ignored.
            int reqId;
            if (int.TryParse(request, out reqId))
            {
                _reqCallback[reqId] = null;
            }
        }

        /// <summary>
        /// Invokes the callback stored for a numeric request id and passes args. A missing id, a
        /// null entry or unparsable text is skipped without notice.
        /// </summary>
        private void ReqCallback(string request, object[] args = null)
        {
            int reqId;
            if (!string.IsNullOrEmpty(request) && int.TryParse(request, out reqId))
            {
                if (_reqCallback.ContainsKey(reqId))
                {
                    Action<object[]> action = _reqCallback[reqId];

                    if (action != null)
                    {
                        action.Invoke(args);
                    }
                }
            }
        }


        private void ProcessDelayedMessage(string msg)
        {
            // Processing starts after a random delay of 0.01 to 2 scaled seconds.
            StartCoroutine(_ProcessMessageAsync(msg));
        }

        IEnumerator _ProcessMessageAsync(string msg){
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 2));

            _OnMessage(msg);
        }

        /// <summary>
        /// Handles one frame. The heartbeat character resets missed beats, and frames that do not
        /// fit _processPat are ignored. Otherwise the user field is parsed, custom actions go to
        /// messageEvent, and reserved actions beginning with an underscore are dispatched in the
        /// switch below.
        /// </summary>
        private void _OnMessage(string msg)
        {
            if (debug && (!msg.Equals(_PING_CHARACTER)) && !string.IsNullOrEmpty(msg))
                Log.doLog("[RECEIVED] : " + msg);

            if (msg.Equals(_PING_CHARACTER))
            {
                ClearHeartbeatSkips();
                return;
            }

            Match m = _processPat.Match(msg);
            if (m.Success)
            {
                string[] values = _processPat.Split(msg);

                if (values.Length != 6)
                    return;
           
                
                string action = values[1];
                string message = values[3];
                string request = values[4];

                User user = new User();
                user.Parse(values[2]);

                if (debug)
                {
                    Log.doLog("ProcessMessage action: " + action + ", message:"+message+", request:"+request);
                }

                // Actions without a leading underscore are custom server calls. The callback
                // receives the raw message, and the method returns before RemoveReqCallback runs.
                if (!action.StartsWith("_"))
                {
                    messageEvent.SafeInvoke(action, message, user);
                    ReqCallback(request, new object[] { message });
                    return;
                }

                switch (action)
                {
                    case "_connect":
                        // Only OK marks the session as connected. Every other reply, WAITING
                        // included, leaves it false.
                        _isConnected = (message == OK);
                        switch (message)
                        {
                            case OK:
                                connectEvent.SafeInvoke();
                                break;

                            case ERROR:
                                errorEvent.SafeInvoke("connection error!");
                                break;

                            case WAITING:
                                waitingEvent.SafeInvoke();
                                break;

                            case DOUBLE_LOGIN:
                                doubleLoginEvent.SafeInvoke();
                                break;

                            case ALREADY_LOGIN:
                                alreadyLoginEvent.SafeInvoke();
                                break;

                            case AUTH_ERROR:
                                loginAuthError.SafeInvoke();
                                break;

                            case AUTH_REQUIRED:
                                break;
                        }
                        // Called with no arguments whatever the outcome, so callers must check
                        // IsConnected or the events.
                        ReqCallback(request);
                        break;

                    case "_validateVersion":
                        switch (message)
                        {
                            case OK:
                                break;

                            case ERROR:
                                // A rejected version stops the heartbeat and closes the socket
                                // before versionValidationError is raised.
                                _validVersion = false;
                                StopHeartbeat();
                                _webSocket.Close();
                                versionValidationError.SafeInvoke();
                                break;
                        }

                        break;

                    case "_disconnect":
                        _isConnected = false;
                        loggedOutEvent.SafeInvoke();
                        disconnectEvent.SafeInvoke();
                        ReqCallback(request);
                        break;

                    case "_updateStatus":
                        _user.status = message;
                        statusUpdatedEvent.SafeInvoke(message);
                        ReqCallback(request, new object[] { message });
                        break;

                    case "_updateAvailability":
                        availabilityUpdatedEvent.SafeInvoke(message);
                        // The callback receives a bool, while availabilityUpdatedEvent receives
                        // the raw "1" or "0".
                        ReqCallback(request, new object[] { message == AVAILABLE });
                        break;

                    case "_getUser":
                        User requestedUser = new User();
                        requestedUser.Parse(message);

                        userEvent.SafeInvoke(requestedUser);
                        ReqCallback(request, new object[] { requestedUser });
                        break;

                    case "_getUsers":
                        // Records are separated by MESSAGE_DELIMITER. Empty pieces, such as the
                        // one after a trailing delimiter, are skipped.
                        string[] users = message.Split(new string[] { MESSAGE_DELIMITER }, StringSplitOptions.None);

                        List<User> userList = new List<User>();

                        for (int i = 0; i < users.Length; i++)
                        {
                            if (string.IsNullOrEmpty(users[i]))
                                continue;

                            User listedUser = new User();
                            listedUser.Parse(users[i]);
                            userList.Add(listedUser);
                        }

                        usersEvent.SafeInvoke(userList);
                        // The callback's argument array holds the users themselves, one element
                        // per user.
                        ReqCallback(request, userList.ToArray());
                        break;

                    case "_getUsersCount":
                        int count;
                        // A count that does not parse raises no event and no callback.
                        if (int.TryParse(message, out count))
                        {
                            usersCountEvent.SafeInvoke(count);
                            ReqCallback(request, new object[] { count });
                        }
                        break;

                    case "_invoke":
                    case "_invokeOnRoom":
                    case "_invokeOnAll":
                        // Success means the server answered OK.
                        bool sent = message == OK;
                        invokeEvent.SafeInvoke(sent);
                        ReqCallback(request, new object[] { sent });
                        break;
                    case "_setTimeOut":
                        ReqCallback(request);
                        break;

                    case "_randomPlayer":
                        // Reuses the user variable, and a "null" message gives the callback a null
                        // user.
                        user = null;
                        if(message != NULL){
                            user = new User();
                            user.Parse(message);
                        }
                        ReqCallback(request, new object[] { user });
                        break;
                    case "_setData":
                        ReqCallback(request);
                        break;

                    case "_log":
                        ReqCallback(request, new object[] { message == OK });
                        break;

                    case "_ping":
                        _SendMessage("_pong");
                        
                        break;

                    case "_pong":
                        // got the pong, reset timeout
                        _secondsSincePong = 0;
                        break;

                    case "_token":
                        // Exposed through sessionToken, and requested by _OnOpen through Call.
                        _sessionToken = message;
                        break;
                    case "_joinRoom":
                        break;
                    case "_updateRoom":
                        // The server can move the user. The local room, which room-taking methods
                        // use as their default, follows that move.
                        _user.room = message;
                        break;

                    case "_serverTime":
                        // The server value is divided by 1000 and then compared with
                        // DateUtil.ConvertToTimestamp of the local time. long.Parse throws on a
                        // non-numeric message.
                        long serverTime = long.Parse(message) / 1000;
                        timeStampDifference = serverTime - DateUtil.ConvertToTimestamp(DateTime.Now);
                        Core.main.ServerTime.StopTicking();
                        Core.main.ServerTime.StartTicking(serverTime);
                    break;


                    default:
                        Log.doLogWarning(action + " not implemented, please update MOSS plugin!");
                        break;
                }

                // Runs after every reserved action, including those with no callback.
                RemoveReqCallback(request);
            }
        }

        void OnDestroy()
        {
            // Closes the socket when the component is destroyed so the connection does not outlive
            // it.
            if (_webSocket != null)
            {
                Log.doLog("websocket destroyed!");
                _webSocket.Close();
            }
        }

        #region session
        string _sessionToken;
        public string sessionToken
        {
            get { return _sessionToken; }
        }

        #endregion


        #region version

        bool _validVersion = true;
        // This property is for your information only, and is not used at all. 
        // Changing it will have no visible effect and it will not help in cheating. 
        public bool ValidVersion { get { return _validVersion; } }

        public void ValidateVersion()
        {
            // The reply comes back as _validateVersion, and only ERROR changes any state.
            _SendMessage("_validateVersion", null, "" + Core.settings.appVersion);
        }

        #endregion

        // Moss has a heartbeat function (like ping pong in websocket) to test if the connection is alive
        // in the current socket I'm extracting heartbeat function from BestHTTP lib

        #region Heartbeat      
        void _OnOpen(WebSocket webSocket)
        {
            // Runs when the socket opens: it marks the client connected, then asks for the session
            // token and sends the app version.
            _isConnected = true;
            openEvent.SafeInvoke();

            // _socketTimeout seconds are rounded to an integer and then turned into milliseconds.
            // For example, 2.5 rounds to 2 and gives 2000.
            _webSocket.PingFrequency = Convert.ToInt32(_socketTimeout) * 1000;
            _webSocket.StartPingThread = true;

            Call("_token");

            // Valide client version
            ValidateVersion();
        }

        void StartHeartbeat()
        {
            StopCoroutine(heartbeatRoutine);
            StartCoroutine(heartbeatRoutine);
        }

        /// <summary>
        /// Beat sends a heartbeat every 5 seconds and allows 3 unanswered ones.
        /// </summary>
        private float heartbeatInterval = 5;
        private int maxHeartbeatSkips = 3;
        private IEnumerator heartbeatRoutine;
        bool heartBeating;
        int heartbeatsMissed;
        
        /// <summary>
        /// Each tick either disconnects or counts a beat and sends one, and a '@' reply resets the
        /// count through ClearHeartbeatSkips. With no replies, beats go out at 5, 10 and 15
        /// seconds, and the tick at 20 seconds disconnects.
        /// </summary>
        IEnumerator Beat()
        {
            heartBeating = true;
            while (HasServerConnection && heartBeating)
            {
                yield return new WaitForSecondsRealtime(heartbeatInterval);
                
                if (heartbeatsMissed >= maxHeartbeatSkips)
                {
                    StopHeartbeat();
                    Disconnect();
                }
                else
                {
                    heartbeatsMissed++;
                    HeartThump();
                }
            }

        }

        void ClearHeartbeatSkips()
        {
            heartbeatsMissed = 0;
        }

        void StopHeartbeat()
        {
            heartBeating = false;
            StopCoroutine(Beat());
            ClearHeartbeatSkips();
        }

        void HeartThump()
        {
           // The frame is '@' followed by the socket delimiter, sent raw.
           _SendRawMessage("" + _PING_CHARACTER + "|");
        }
        #endregion

        void _OnMessageReceived(WebSocket webSocket, string message)
        {
            // Prefixes the text kept from the previous call, splits it on '|' and passes every
            // piece to _OnMessage, where empty pieces fail the pattern. The last piece is then
            // kept for the next call.
            message = _lastMessage + message;

            // Only process when there is data
            string[] data = message.Split(new char[] { _SOCKET_DELIMITER });

            if (data.Length > 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    _OnMessage(data[i]);
                }
                _lastMessage = data[data.Length - 1];
            }
        }

        void _OnClosed(WebSocket webSocket, UInt16 code, string message)
        {
            // Clears the connection and init state and drops the socket. HasServerConnection then
            // turns false, the timer loops end, and Init can run again.
            Log.doLog("WebSocket Closed!");
            closeEvent.SafeInvoke();
            _isConnected = false;

            ShutdownEvents();

            _webSocket = null;
            _initialized = false;
        }

        void _OnError(WebSocket webSocket, Exception ex)
        {
            // Handles a failure like a close but raises errorEvent instead of closeEvent, and ex
            // may be null.
            string errorMsg = (ex != null) ? ex.Message : string.Empty;
            Log.doLog("WebSocketError! " + errorMsg);

            ShutdownEvents();

            _webSocket = null;
            _isConnected = false;
            _initialized = false;
            errorEvent.SafeInvoke("WebSocketError! " + errorMsg);
        }

        #endregion
    }
}
