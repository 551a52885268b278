/*
 * Runs app startup and the live server session. Init builds the data objects, fills missing scene
 * references, wires the player and API, then subscribes to the MossPQ connection's message,
 * disconnect, double-login and error events before connecting it. Incoming socket commands drive
 * tour invitations, disqualification, cancellation and chat through the shared tourModel and the
 * moss status string, which holds "tour_" plus the tour id while a tour is joined. Connection
 * failures schedule ReloadLogin through Unity's Invoke; a countdown of errors escalates this to a
 * reset of stored data. PayPal orders are tracked by id and polled through the API on a Timer each
 * time the app regains focus.
 */
using System;
using BestHTTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldeTra
{
    public class MainController : MonoBehaviour
    {
        public IapController iap;
        public PlayerController player;
        public ApiController API;
        public TourVO tourModel;
        public ServerTime ServerTime;
        public MossPQ moss;
        public UserSettings userSettings;
        public Loading loading;
        public FacebookController facebook;
        public GameData gameData;
        public GameModel gameModel;

        /// <summary>
        /// Raised from Init after gameData, the player model and the API are set up, but before the
        /// logged-in handler and moss are wired.
        /// </summary>
        public Action InitializedEvent;

        /// <summary>
        /// Set by a double login or by the first connection error; while it is set, each further
        /// error counts down _autoLoginTries.
        /// </summary>
        public bool TryingAutoLogin = false;

        private PlayerModel _playerModel = new PlayerModel();
        /// <summary>
        /// Pending PayPal order; an empty _lastOrderId means no order is tracked, which
        /// OnApplicationFocus and PaypalOrderBlocked both rely on.
        /// </summary>
        private string _lastOrderPack = string.Empty;
        private string _lastOrderId = string.Empty;

        public bool LogHTTP;

        /// <summary>
        /// Reconnect budget: the first error sets it to 5 and later errors decrement it. Errors 2
        /// to 6 bring it down to 0, and the 7th takes it to -1, which triggers the reset path.
        /// </summary>
        private int _autoLoginTries;

        private StoreControllerBase _store;

        /// <summary>
        /// True from the moment a tour invitation popup is shown until it is accepted, cancelled,
        /// or the tour is disqualified or not happening.
        /// </summary>
        public bool _tourRequesting;
        /// <summary>
        /// Created on first focus with a pending order; it advances only through the Update call
        /// below.
        /// </summary>
        private Timer _paypalTimer;

        /// <summary>
        /// The logout popup opened by Escape, kept so a second press replaces it instead of
        /// stacking another.
        /// </summary>
        private PopUpOkCancel _confirmLogout;

        // Messages
        public const string TOUR_STARTING = "TOUR_STARTING";
        public const string TOUR_QUIT = "TOUR_QUIT";
        public const string TOUR_START = "TOUR_START";
        public const string TOUR_DISQUALIFIED = "TOUR_DISQUALIFIED";
        public const string TOUR_NOT_HAPPENING = "TOUR_NOT_HAPPENING";
        public const string PAYPAL_BUY = "paypalbuy";
        public const string PAYPAL_DONE = "paypaldone";

        private void Update()
        {
            if (_paypalTimer != null) _paypalTimer.Update();

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Unity's bool test on the popup also treats a destroyed popup as absent, so only
                // a live one is hidden.
                if (_confirmLogout) 
                {
                    _confirmLogout.Hide();
                    _confirmLogout = null;
                }

                _confirmLogout = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("logout"), MultiLangText.Translate("logout_confirm")) as PopUpOkCancel;
                _confirmLogout.OnOkEvent += delegate (IPopup p)
                {
                    // Only disconnects the socket; anything after that depends on moss's own
                    // events.
                    Core.main.moss.Disconnect();
                };
            }
        }

        public void Init()
        {
            if (!LogHTTP)
            {
                // BestHTTP logging is silenced unless LogHTTP is ticked.
                HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.None;
            }

            gameData = new GameData();
            gameModel = new GameModel();
            userSettings = new UserSettings();

            // Inspector references take precedence; the scene is searched only for the ones left
            // empty.
            if (!iap)
            {
                iap = FindObjectOfType<IapController>();
            }

            if (!moss)
            {
                moss = FindObjectOfType<MossPQ>();
            }

            if (!facebook)
            {
                facebook = FindObjectOfType<FacebookController>();
            }

            AudioManager.MusicVolume = Core.settings.MusicVolume;
            AudioManager.FXVolume = Core.settings.FXVolume;

            gameData.Init();
            // The player receives the model before API.Init, which is handed both of them.
            player.SetModel(_playerModel);
            API.Init(player, _playerModel, this);

            InitializedEvent.SafeInvoke();

            player.OnUserLoggedIn += OnUserLoggedIn;
            facebook.Init(false);

            // Without a MossPQ, setup stops here, so no socket events are wired and the sleep
            // timeout is left unchanged.
            if (!moss)
            {
                Log.doLogWarning(this + ": MOSS not found on scene!");
                return;
            }

            moss.debug = Core.settings.DoLogs;
            moss.doubleLoginEvent += OnDoubleLogin;
            moss.messageEvent += OnMossMessage;
            moss.disconnectEvent += OnMossDisconnect;
            moss.errorEvent += OnMossError;
            moss.Init(Core.settings.ServerIP, Core.settings.ServerPort, Core.settings.Sockets.KeepAliveTime, Core.settings.Sockets.KeepAliveTimeLocal);

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        /// <summary>
        /// Invites are accepted only when the status is empty or the text "null" (not in a tour)
        /// and the active scene is not "Game".
        /// </summary>
        private bool CanReceiveTourInvites()
        {
            return ((moss.Status == string.Empty || moss.Status == "null") && !SceneManager.GetActiveScene().name.Equals("Game"));
        }
            
        private void OnMossMessage(string command, string message, Moss<PQMossUserVO>.User user)
        {
            switch (command)
            {
                case TOUR_STARTING:
                    TourVO data = JsonUtility.FromJson<TourVO>(message);
                    if (!CanReceiveTourInvites())
                    {
                        // Declines at once by quitting the offered tour, so no popup is shown.
                        moss.TourQuit(data.id_tour);
                        break;
                    }
                
                    _tourRequesting = true;
                    PopUpOkCancel popup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("tour_game"),
                        MultiLangText.Translate("tour_game_starting", data.name), 0f, true) as PopUpOkCancel;
                    AudioManager.PlaySound("apito");

                    // The guard above means the status is empty here, so the offered tour becomes
                    // tourModel.
                    if (moss.Status != "tour_" + data.id_tour) tourModel = data;
                    popup.data = data;

                    popup.OnCancelEvent += OnTourCancel;
                    popup.OnOkEvent += delegate(IPopup accepted)
                    {
                        // The tour is read from the popup that was clicked, because later invites
                        // overwrite tourModel while earlier popups stay open.
                        TourVO tourData = (accepted as Popup).data as TourVO;
                        _tourRequesting = false;
                        // Example: invites for A then B leave tourModel as B. Accepting A joins A
                        // with status "tour_A". Accepting B later finds tourModel A differing from
                        // B, so it cancels any tour game of another id, quits A, then joins B.
                        if (!(moss.Status == string.Empty || moss.Status == "null") && tourModel != null &&
                            tourModel.id_tour != tourData.id_tour)
                        {
                            if (gameModel != null)
                            {
                                if (gameModel.type == "tour")
                                {
                                    if (gameModel.tour.id != tourData.id_tour)
                                    {
                                        moss.GameCancel();
                                    }
                                }
                            }
                            moss.TourQuit(tourModel.id_tour);
                        }

                        tourModel = tourData;
                        moss.UpdateStatus("tour_" + tourData.id_tour);
                        SceneManager.LoadScene("TourLobby");
                    };
                    break;

                case TOUR_DISQUALIFIED:
                    TourVO disqualified = JsonUtility.FromJson<TourVO>(message);
                    // A notice for another tour is ignored; with no tourModel, the notice is still
                    // shown.
                    if (tourModel != null && tourModel.id_tour != disqualified.id_tour)
                        return;

                    Core.notify.HideAll();
                    Core.notify.Show(NotifyType.Info, MultiLangText.Translate("tour_game"),
                        MultiLangText.Translate("tour_game_disqualified", disqualified.name), false);
                    _tourRequesting = false;

                    if (tourModel != null && disqualified.id_tour == tourModel.id_tour)
                    {
                        tourModel = null;
                        if (moss.Status == "tour_" + disqualified.id_tour)
                        {
                            moss.UpdateStatus(string.Empty);
                        }
                    }
                    break;

                case TOUR_NOT_HAPPENING:
                    TourVO tourDataNot = JsonUtility.FromJson<TourVO>(message);
                    if (tourModel != null && tourModel.id_tour == tourDataNot.id_tour)
                    {
                        Popup tourPopup = Core.notify.Show(NotifyType.Info, MultiLangText.Translate("tour_game"), MultiLangText.Translate("tour_game_not_happening", tourDataNot.name), false) as Popup;
                        // On close, the user returns Home only if still in TourLobby with a status
                        // for this tour or none, so someone who has joined another tour stays.
                        tourPopup.OnCloseEvent += delegate (IPopup closed) {
                            if (SceneManager.GetActiveScene().name.Equals("TourLobby"))
                            {
                                if (moss.Status == "tour_" + tourDataNot.id_tour || moss.Status == string.Empty || moss.Status == "null")
                                {
                                    SceneManager.LoadScene("Home");
                                }
                            }
                        };

                        // The status is cleared right away, so the empty status still satisfies
                        // the check above when the popup closes.
                        if (moss.Status == "tour_" + tourDataNot.id_tour)
                        {
                            _tourRequesting = false;
                            moss.UpdateStatus(string.Empty);
                        } 
                    }
                    break;

                case PAYPAL_BUY:
                    PaypalVO paypal = JsonUtility.FromJson<PaypalVO>(message);
                    // A zero credit value is only logged; no credits change and no notice appears.
                    if (paypal.credits == 0)
                    {
                        Log.doLogError("PAYPAL_BUY : credits returning zero!");
                    }
                    else
                    {
                        player.UpdateLocalCredits(paypal.credits);
                        ProductVO p = Core.main.gameData.GetCreditsById(paypal.pack);
                        // The notice shows the pack's credit amount from gameData, or "0" when the
                        // pack id is unknown.
                        string credits = p == null ? "0" : p.credits;
                        Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_success_credits", StringUtil.FormatCredits(credits)));
                    }
                    break;

                case "TOUR_CHAT":
                    ChatVO chatData = JsonUtility.FromJson<ChatVO>(message);
                    if (tourModel != null)
                    {
                        // Chat lines are appended only for the tour being tracked, with the
                        // sender's clubName.
                        if (chatData.id_tour == tourModel.id_tour)
                        {
                            tourModel.chatHistory += ChatBox.GenerateChatLine(user.data.clubName, chatData.chat);
                        }    
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancelling quits the offered tour and clears the status, whatever tour the status named.
        /// </summary>
        private void OnTourCancel(IPopup p)
        {
            TourVO data = (p as Popup).data as TourVO;
            moss.TourQuit(data.id_tour);
            _tourRequesting = false;
            moss.UpdateStatus(string.Empty);
        }

        private void OnDoubleLogin()
        {
            TryingAutoLogin = true;
            // With the budget at 0, the next OnMossError takes it to -1 and goes straight to the
            // reset path.
            _autoLoginTries = 0;
        }
            
        private void OnMossError(string message)
        {
            // While a reload is pending, further errors are dropped, so a burst of errors counts
            // once.
            if (IsInvoking("ReloadLogin") || IsInvoking("ReloadLoginAndReset"))
            {
                return;
            }

            if (TryingAutoLogin == false)
            {
                TryingAutoLogin = true;
                _autoLoginTries = 5;
            }
            else
            {
                _autoLoginTries--;
                if (_autoLoginTries < 0)
                {
                    TryingAutoLogin = false;
                    Core.notify.Show(NotifyType.Error, MultiLangText.Translate("connection_error"), MultiLangText.Translate("server_error"), 3f);
                    // The budget is spent: a full reset reload runs instead of a plain retry, and
                    // the counting stops until the next error starts it again.
                    Invoke("ReloadLoginAndReset", 2f);
                    return;
                }
            }

            Log.doLog(this + " OnMossError! " + message);
            Core.notify.Show(NotifyType.Error, MultiLangText.Translate("connection_error"), MultiLangText.Translate("server_error"), 3f);
            Log.doLog(this + " invoke reload!!");
            Invoke("ReloadLogin", 2f);
        }

        private void OnMossDisconnect()
        {
            Core.notify.Show(NotifyType.Error, string.Empty, MultiLangText.Translate("server_disconnect"), 3f);
            // Every disconnect shows a notice, but a reset is scheduled only when no reload is
            // already pending.
            if (!IsInvoking("ReloadLogin") && !IsInvoking("ReloadLoginAndReset"))
            {
                Invoke("ReloadLoginAndReset", 2f);
            }
        }

        private void OnUserLoggedIn()
        {
            // Unsubscribes on first login; ReloadLogin attaches it again after clearing listeners.
            player.OnUserLoggedIn -= OnUserLoggedIn;
        }

        public bool IsInvokingReload
        {
            get
            {
                // Reports only the plain reload, not ReloadLoginAndReset.
                return IsInvoking("ReloadLogin");
            }
        }

        public void CancelReloadLogin()
        {
            // Cancels the plain reload only; a pending ReloadLoginAndReset still runs.
            if (IsInvoking("ReloadLogin"))
            {
                CancelInvoke("ReloadLogin");
            }
        }

        private void ReloadLoginAndReset()
        {
            // Stored data is cleared first, then the normal reload runs.
            _playerModel.ResetStoreableData();
            ReloadLogin();
        }

        private void ReloadLogin()
        {
            Log.doLog(this + " reload login!");
            // The model is reset and the player's listeners cleared before the handler is attached
            // again, so it is the only one present when moss reconnects and the start scene loads.
            _playerModel.Reset();
            player.ClearListeners();

            player.OnUserLoggedIn += OnUserLoggedIn;
            moss.Init(Core.settings.ServerIP, Core.settings.ServerPort, Core.settings.Sockets.KeepAliveTime, Core.settings.Sockets.KeepAliveTimeLocal);
            Core.notify.HideAll();
            SceneManager.LoadScene(Core.Instance.StartScene);
        }

        #region Purchase Controller:

        /// <summary>
        /// This method will prepare the MainController for deal with Paypal Order Tracking.
        /// When the application regains focus, the MainController will start checking if the order status is updated.
        /// </summary>
        public void ListenForPaypalOrder(string orderId, string orderPack)
        {
            // Replaces any earlier pending order; only one order is tracked at a time.
            _lastOrderId = orderId;
            _lastOrderPack = orderPack;
        }

        private void OnPayPalTimer()
        {
            API.purchases.CheckPaypalOrder(_lastOrderId, OnApiCheckOrder);
        }

        public void PaypalOrderBlocked(string id_order)
        {
            // Applies only to the tracked order; a notice for any other id is ignored.
            if (_lastOrderId.Equals(id_order))
            {
                _lastOrderId = _lastOrderPack = string.Empty;
                if (_paypalTimer != null) _paypalTimer.Stop();
                Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_failed_webgl"));
            }
        }

        private void OnApiCheckOrder(APIResponseModel response)
        {
            switch (response.code)
            {
                case APIResponseCode.Success:
                    PaypalOrderVO order = JsonUtility.FromJson<PaypalOrderVO>(response.GetValueAsString());
                    if (order.status == "VERIFIED")
                    {
                        // The pack is looked up before the ids are cleared, because the lookup
                        // needs it.
                        ProductVO p = Core.main.gameData.GetCreditsById(_lastOrderPack);
                        string credits = p == null ? "0" : p.credits;
                        _lastOrderId = _lastOrderPack = string.Empty;
                        if (_paypalTimer != null) _paypalTimer.Stop();
                        Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_success_credits", StringUtil.FormatCredits(credits)));
                        // Server credits are fetched again, because the notice shows only the pack
                        // amount.
                        API.user.GetCredits();
                    }
                    else if (order.status == "INVALID")
                    {
                        _lastOrderId = _lastOrderPack = string.Empty;
                        if (_paypalTimer != null) _paypalTimer.Stop();
                        Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_failed"));
                    }
                    // Any other status leaves the order pending, so the next timer tick checks
                    // again.
                    break;

                case APIResponseCode.Error:
                    // An API error is only logged; the timer keeps polling.
                    Log.doLog("API ERROR : OnApiCheckOrder");
                    break;
            }
        }

        private void OnPayPalTimerEnd()
        {
            // When the timer ends without a final status, the order is dropped and reported as
            // failed.
            _lastOrderId = _lastOrderPack = string.Empty;
            Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_failed"));
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                if (!string.IsNullOrEmpty(_lastOrderId))
                {
                    if (_paypalTimer == null)
                    {
                        // One Timer is reused across focus changes: built with 60 and a tick
                        // interval of 3, with ticks polling the order and the end reporting
                        // failure.
                        _paypalTimer = new Timer(60f, false);
                        _paypalTimer.tickInterval = 3f;
                        _paypalTimer.TickTimer.AddListener(OnPayPalTimer);
                        _paypalTimer.EndTimer.AddListener(OnPayPalTimerEnd);
                    }
                    // Each regain of focus with a pending order restarts the polling window.
                    _paypalTimer.Restart();
                }
            }
        }

        public StoreControllerBase store
        {
            get
            {
                // Built on first access and cached; this getter only ever yields the Android
                // store.
                if (_store != null) return _store;

                _store = new StoreControllerAndroid();
                return _store;
            }
        }

        #endregion
    }
}
