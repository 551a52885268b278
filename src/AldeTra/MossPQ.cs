/*
 * Wraps the game's socket protocol in typed calls. Methods that take a callback go through
 * Request, where Reply turns the raw reply string into the callback's type with JsonUtility.
 * Methods without a callback use Call directly, and any answer comes back later as a push. Every
 * push passes through OnPushMessage, which Awake subscribes to messageEvent; the known match, chat
 * and room actions are re-raised on the typed events. Login runs in order: Connect with the
 * credentials, then, once connected, a LOGIN request whose reply raises UserAPILogin_Evt.
 * ConnectNormal also stores passHash for a later login.
 */
using System;
using UnityEngine;

namespace AldeTra
{
    /// <summary>
    /// The game's socket client: each request sends its MossActions value with one JSON argument
    /// (Moss.Call); a reply comes back under the same action and request id and is parsed into the
    /// type the caller's callback takes. Match, chat and room pushes are raised as the events
    /// below.
    /// </summary>
    public class MossPQ : Moss<PQMossUserVO>
    {
        /// <summary>
        /// Every field a match, training or lobby packet may carry; absent fields keep defaults.
        /// </summary>
        [Serializable]
        public class MessageModel
        {
            public int round;
            public string turn;
            public string question;
            public int level;
            public string ans0;
            public string ans1;
            public string ans2;
            public string ans3;
            public string score1;
            public string score2;
            /// <summary>
            /// Starts at -1, and JsonUtility keeps that when the packet has no answer field, so a
            /// missing answer can be told apart from an answer of 0.
            /// </summary>
            public int answer = -1;
            public int correct;
            public string goal;
            public string attack_side;
            public string defense_side;
            public string type;
            public int id_keeper;
            public int sequence;
            public int rounds;
            public int goals;
            public int saves;
            public int best_sequence;
        }

        /// <summary>
        /// Pushed actions the screens switch on.
        /// </summary>
        public static class Packets
        {
            /// <summary>
            /// These are copies of the MossActions values, kept as const so that screens can use
            /// them as switch case labels.
            /// </summary>
            public const string TOUR_GAME_END = MossActions.TOUR_GAME_END;
            public const string TOUR_QUIT = MossActions.TOUR_QUIT;
            public const string TOUR_TABLE = MossActions.TOUR_TABLE;
            public const string TOUR_STARTING = MossActions.TOUR_STARTING;
            public const string TOUR_START = MossActions.TOUR_START;
            public const string TOUR_NOT_HAPPENING = MossActions.TOUR_NOT_HAPPENING;
            public const string TOUR_FINISHED = MossActions.TOUR_FINISHED;
            public const string TOUR_ROUND_START = MossActions.TOUR_ROUND_START;
            public const string TOUR_ROUND_END = MossActions.TOUR_ROUND_END;
            public const string TOUR_USER_SCORED = MossActions.TOUR_USER_SCORED;
            public const string TOUR_PRIZE = MossActions.TOUR_PRIZE;
            /// <summary>
            /// This one is taken from MainController, not MossActions, so its value is whatever
            /// MainController defines.
            /// </summary>
            public const string TOUR_DISQUALIFIED = MainController.TOUR_DISQUALIFIED;
            public const string GAME_STARTING = MossActions.GAME_STARTING;
            public const string TRAINING_STARTED = MossActions.TRAINING_STARTED;
        }

        /// <summary>
        /// These are public delegate fields, not events, so a screen that assigns with = drops
        /// every handler added before it; add with += and remove with -=.
        /// </summary>
        public Action<LoginResponseVO> UserAPILogin_Evt;
        public Action<GameModel> GameStart_Evt;
        public Action<MessageModel> GameRoundStart_Evt;
        public Action<MessageModel> GameRoundGetQuestion_Evt;
        public Action<MessageModel> GameRoundResult_Evt;
        public Action<QuestionData> PlayerUseJoker_Evt;
        public Action<bool> PlayerUseReplaceQuestion_Evt;
        public Action<GameEndData> GameEnd_Evt;
        public Action<AddonResponseModel> PlayerUseAddon_Evt;
        public Action<string, string> GameChat_Evt;
        /// <summary>
        /// The join and leave events pass on the User that Moss delivered with the push; the
        /// message text is not parsed.
        /// </summary>
        public Action<User> userJoinRoomEvent;
        public Action<User> userLeaveRoomEvent;

        /// <summary>
        /// MD5 of the password of the last normal login, kept by the player for auto-login.
        /// </summary>
        public string passHash { get; private set; }

        void Awake()
        {
            // Subscribing here sends every push, from the first one, through OnPushMessage.
            messageEvent += OnPushMessage;
        }

        static T Parse<T>(string message)
        {
            // JsonUtility fills only public fields of a serializable type. Unknown keys are
            // ignored, and fields missing from the JSON keep their initial values.
            return JsonUtility.FromJson<T>(message);
        }

        /// <summary>
        /// Moss hands a reply to its request callback as object[]{ message }.
        /// </summary>
        static Action<object[]> Reply<T>(Action<T> callback)
        {
            // With no callback, Call gets no handler and the reply is never parsed.
            if (callback == null) return null;
            // The cast needs args[0] to be the reply string; any other type throws
            // InvalidCastException when the reply arrives.
            return args => callback(Parse<T>((string)args[0]));
        }

        void Request<T>(string action, object values, Action<T> callback)
        {
            // T is inferred from the callback at each call site; for example, GetUserCredits
            // parses into GetCreditsResponseVO.
            Call(action, values, Reply(callback));
        }

        private void OnPushMessage(string action, string message, User user)
        {
            // Actions not listed here, such as tour, training and lobby packets, are left for the
            // other subscribers of messageEvent.
            switch (action)
            {
                case MossActions.GAME_START: GameStart_Evt.SafeInvoke(Parse<GameModel>(message)); break;
                case MossActions.ROUND_START: GameRoundStart_Evt.SafeInvoke(Parse<MessageModel>(message)); break;
                case MossActions.ROUND_GET_QUESTION: GameRoundGetQuestion_Evt.SafeInvoke(Parse<MessageModel>(message)); break;
                case MossActions.ROUND_RESULT: GameRoundResult_Evt.SafeInvoke(Parse<MessageModel>(message)); break;
                case MossActions.USE_JOKER: PlayerUseJoker_Evt.SafeInvoke(Parse<QuestionData>(message)); break;
                // The replace push is reduced to a bool: code 0 gives true, and any other code
                // gives false.
                case MossActions.USE_REPLACE: PlayerUseReplaceQuestion_Evt.SafeInvoke(Parse<GenericResponseVO>(message).code == 0); break;
                case MossActions.USE_ADDON: PlayerUseAddon_Evt.SafeInvoke(Parse<AddonResponseModel>(message)); break;
                case MossActions.GAME_END: GameEnd_Evt.SafeInvoke(Parse<GameEndData>(message)); break;
                // The chat text goes through ChatText, and the sender comes from the id of the
                // pushed user, not from the message body.
                case MossActions.GAME_CHAT: GameChat_Evt.SafeInvoke(ChatText(Parse<ChatVO>(message).chat), user.id); break;
                case MossActions.USER_JOIN_ROOM: userJoinRoomEvent.SafeInvoke(user); break;
                case MossActions.USER_LEAVE_ROOM: userLeaveRoomEvent.SafeInvoke(user); break;
            }
        }

        /// <summary>
        /// The predefined chat sends a message id; it is shown as that message's text.
        /// </summary>
        static string ChatText(string chat)
        {
            // With no chat list loaded, or no entry whose id equals the text, the text is returned
            // unchanged, so free text passes through. Array.Find takes the first match if ids
            // repeat.
            PredefinedMsgModel[] chats = Core.main.gameData.chats;
            PredefinedMsgModel predefined = chats == null ? null : Array.Find(chats, c => c.id == chat);
            return predefined == null ? chat : predefined.text;
        }

        #region login

        public void ConnectNormal(string username, string password, string status = "", bool isPassHashed = false)
        {
            // With isPassHashed the caller already holds the MD5 (for example passHash for
            // auto-login); hashing it again would send the hash of a hash. passHash is stored
            // before the server answers, so it is set even when the login is refused.
            passHash = isPassHashed ? password : SecurityUtil.CalculateMD5Hash(password);
            Login(UserLoginVO.NORMAL, username, passHash, status);
        }

        public void ConnectFacebook(string fbID, string fbToken)
        {
            // The Facebook id goes in the id slot and the token in the token slot, with no status.
            Login(UserLoginVO.FACEBOOK, fbID, fbToken);
        }

        public void ConnectGuest()
        {
            // A guest sends an empty id and an empty token; only the method tells it apart.
            Login(UserLoginVO.GUEST, string.Empty, string.Empty);
        }

        /// <summary>
        /// _connect carries the credentials; once it is accepted the account record is asked
        /// with LOGIN. A refusal is raised by Moss as loginAuthError.
        /// </summary>
        void Login(string method, string id, string token, string status = "")
        {
            // Only the login method is logged, never the id or token.
            Log.doLog("MossPQ login: " + method);
            // The UserLoginVO repeats method, id and token for the server. The lambda runs when
            // Moss answers the connect.
            Connect(id, "main", status, id, token, string.Empty, new UserLoginVO { method = method, id = id, token = token }, args =>
            {
                // LOGIN is sent only if the connection is up when the callback runs; otherwise
                // nothing follows and UserAPILogin_Evt is not raised.
                if (IsConnected) Request<LoginResponseVO>(MossActions.LOGIN, null, r => UserAPILogin_Evt.SafeInvoke(r));
            });
        }

        /// <summary>
        /// A registration that succeeds (code 0) logs the new account in.
        /// </summary>
        public void ConnectRegister(string username, string email, string password, string club_name, int id_country, Action<GenericResponseVO> callback)
        {
            // The password is hashed before it is sent, and the country id goes as text.
            UserProfileVO vo = new UserProfileVO { method = UserLoginVO.REGISTER, name = username, email = email, password = SecurityUtil.CalculateMD5Hash(password), club_name = club_name, id_country = id_country.ToString() };
            Request<GenericResponseVO>(MossActions.REGIST, vo, r =>
            {
                // The caller hears the result before the automatic login starts.
                callback.SafeInvoke(r);
                // ConnectNormal gets the plain password and hashes it again, giving the same MD5
                // that was registered and storing it as passHash.
                if (r.code == 0) ConnectNormal(username, password);
            });
        }

        #endregion

        #region account and profile

        /// <summary>
        /// Requests with null values send the action with no argument object.
        /// </summary>
        public void GetUserCredits(Action<GetCreditsResponseVO> callback) { Request(MossActions.CREDITS, null, callback); }

        public void LogoUpdate(int id_logo, Action<GenericResponseVO> callback) { Request(MossActions.LOGO_UPDATE, new LogoUpdateVO { id_logo = id_logo }, callback); }

        /// <summary>
        /// An empty password keeps the old one; a new one goes out as its MD5.
        /// </summary>
        public void UserUpdateProfile(string name, string password, int id_country, string club_name, int id_logo, string biography, Action<GenericResponseVO> callback)
        {
            // IsNullOrEmpty also covers null, so a null password is sent as an empty string. The
            // number fields go as text.
            Request(MossActions.PROFILE_UPDATE, new UserProfileVO { name = name, password = string.IsNullOrEmpty(password) ? string.Empty : SecurityUtil.CalculateMD5Hash(password),
                id_country = id_country.ToString(), club_name = club_name, id_logo = id_logo.ToString(), biography = biography }, callback);
        }

        public void AccountDelete(Action<GenericResponseVO> callback) { Request(MossActions.DELETE_ACCOUNT, null, callback); }

        /// <summary>
        /// The email travels in the id field of UserLoginVO, marked by the RESET_PASS method.
        /// </summary>
        public void ResetPassword(string email, Action<GenericResponseVO> callback) { Request(MossActions.RESET_PASSWORD, new UserLoginVO { method = UserLoginVO.RESET_PASS, id = email }, callback); }

        /// <summary>
        /// FriendVO only carries the user id here.
        /// </summary>
        public void GetUserByID(int id_user, Action<GetUserResponseVO> callback) { Request(MossActions.GET_USER, new FriendVO { id_user = id_user }, callback); }

        public void UserVs(string id_opponent, Action<UserVsResponseVO> callback) { Request(MossActions.USER_VS, new UserVsRequestVO { id_opponent = id_opponent }, callback); }

        public void UserLastSeasonSummary(Action<LastSeasonSummaryResponseVO> callback) { Request(MossActions.LAST_SEASON_SUMMARY, null, callback); }

        public void UserReportBug(string msg, Action<GenericResponseVO> callback) { Request(MossActions.REPORT_BUG, new BugReportVO { message = msg }, callback); }

        /// <summary>
        /// This differs from UserReportBug only in the action; both send the text as
        /// BugReportVO.message.
        /// </summary>
        public void UserReportMessage(string msg, Action<GenericResponseVO> callback) { Request(MossActions.MESSAGES_REPORT, new BugReportVO { message = msg }, callback); }

        public void IapNewOrder(string receipt, string storeSpecificId, Action<GenericResponseVO> callback)
        {
            // The platform is always PLATFORM_ANDROID, whatever device calls this. The receipt
            // goes in the token field.
            Request(MossActions.IAP_NEW_ORDER, new IapVO { platform = IapVO.PLATFORM_ANDROID, token = receipt, productId = storeSpecificId }, callback);
        }

        #endregion

        #region friends, messages and questions

        public void GetFriendsList(Action<FriendListResponseVO> callback) { Request(MossActions.FRIEND_LIST, null, callback); }

        public void AddFriend(int id_user, Action<GenericResponseVO> callback) { Request(MossActions.FRIEND_ADD, new FriendVO { id_user = id_user }, callback); }

        public void RemoveFriend(int id_user, Action<GenericResponseVO> callback) { Request(MossActions.FRIEND_REMOVE, new FriendVO { id_user = id_user }, callback); }

        public void MessagesUnread(Action<GenericResponseVO> callback) { Request(MossActions.MESSAGES_UNREAD, null, callback); }

        public void MessagesInbox(Action<MessageInboxResponseVO> callback) { Request(MossActions.MESSAGES_INBOX, null, callback); }

        public void MessagesSend(string to_user, string message, string subject, Action<GenericResponseVO> callback)
        {
            Request(MossActions.MESSAGES_SEND, new MessageVO { to_user = to_user, message = message, subject = subject }, callback);
        }

        /// <summary>
        /// The bool goes out as 1 or 0. There is no callback, so any reply is not handled here.
        /// </summary>
        public void MessageSetRead(string id_msg, bool read) { Call(MossActions.MESSAGES_SET_READ, new MessageReadVO { id_message = id_msg, read = read ? 1 : 0 }); }

        public void SuggestQuestion(string question, string answer, string opt1, string opt2, string opt3, string level, Action<GenericResponseVO> callback)
        {
            // The question language is read from Core.Language at the time of the call.
            Request(MossActions.SUGGEST_QUESTION, new SuggestQuestionVO { question = question, answer = answer, opt1 = opt1, opt2 = opt2, opt3 = opt3, level = level, lang = Core.Language }, callback);
        }

        #endregion

        #region club, stats, news, sponsors, keepers, stadium

        public void TeamOverallStats(Action<UserStatsResponseVO> callback) { Request(MossActions.OVERALL_STATS, null, callback); }

        public void UserGetFinancials(Action<GetFinancialsResponseVO> callback) { Request(MossActions.FINANCIALS, null, callback); }

        /// <summary>
        /// A null season asks for the current one, a page of -1 for the page holding the player.
        /// </summary>
        public void TeamChampionshipTable(int id_division, string id_season, int id_page, Action<ChampionshipTableResponseVO> callback)
        {
            // All numbers go as text, so a page of -1 is sent as "-1".
            Request(MossActions.CHAMPIONSHIP_TABLE, new ChampionshipTableRequestVO { id_division = id_division.ToString(), id_season = id_season, id_page = id_page.ToString() }, callback);
        }

        public void PastSeasons(Action<PastSeasonsResponseVO> callback) { Request(MossActions.PAST_SEASONS, null, callback); }

        public void GetTeamNews(Action<TeamNewsResponseVO> callback) { Request(MossActions.TEAM_NEWS, null, callback); }

        public void TeamMuseum(Action<MuseumResponseVO> callback) { Request(MossActions.MUSEUM, null, callback); }

        public void HomeNews(Action<HomeNewsResponseVO> callback) { Request(MossActions.HOME_NEWS, null, callback); }

        /// <summary>
        /// The tables asked are sent as one bit mask of HallOfFameTables.
        /// </summary>
        public void HallOfFame(HallOfFameTables[] tableIds, Action<HallOfFameResponseVO> callback)
        {
            // With no table chosen the mask stays 0.
            int tables = 0;
            // Each table ORs in its flag value. If two tables were 1 and 4, the mask would be 5,
            // and repeating a table leaves it unchanged. A null array throws
            // NullReferenceException in the foreach.
            foreach (HallOfFameTables t in tableIds) tables |= (int)t;
            Request(MossActions.HALL_OF_FAME, new HallOfFameRequestVO { id_table = tables }, callback);
        }

        public void SponsorsList(Action<SponsorsListResponseVO> callback) { Request(MossActions.SPONSORS_LIST, null, callback); }

        public void SponsorsUser(Action<SponsorUserResponseVO> callback) { Request(MossActions.SPONSORS_USER, null, callback); }

        /// <summary>
        /// The sponsor id is sent as text.
        /// </summary>
        public void SponsorsUpdate(int id_sponsor, Action<GenericResponseVO> callback) { Request(MossActions.SPONSORS_UPDATE, new SponsorUpdateRequestVO { id_sponsor = id_sponsor.ToString() }, callback); }

        public void KeeperUpdate(int idKeeper, Action<KeeperUpdateResponseVO> callback) { Request(MossActions.KEEPER_UPDATE, new KeeperUpdateVO { id_keeper = idKeeper }, callback); }

        /// <summary>
        /// The number passed here goes out as the stadium addon id, not a seat count.
        /// RemoveStadiumSeats sends a seat count instead.
        /// </summary>
        public void AddStadiumSeats(int stadiumId, Action<StadiumUpdateResponseVO> callback) { Request(MossActions.STADIUM_SEATS_ADD, new StadiumDataVo { id_stadium_addon = stadiumId }, callback); }

        public void RemoveStadiumSeats(int seats, Action<StadiumUpdateResponseVO> callback) { Request(MossActions.STADIUM_SEATS_REMOVE, new StadiumDataVo { seats = seats }, callback); }

        #endregion

        #region store

        /// <summary>
        /// The owned addons, shoes and equipment go to the player.
        /// </summary>
        public void UserGetAddons() { Request<UserGetAddonsResponseVO>(MossActions.GET_ADDONS, null, Core.main.player.GetUserAddons_callback); }

        /// <summary>
        /// The three buy calls all put their id in id_addon; only the action tells them apart.
        /// </summary>
        public void BuyAddon(string id_addon, Action<BuyAddonResponseVO> callback) { Request(MossActions.BUY_ADDON, new AddonVO { id_addon = id_addon }, callback); }

        public void BuyAddonShoes(string id_shoes, Action<BuyAddonResponseVO> callback) { Request(MossActions.BUY_ADDON_SHOES, new AddonVO { id_addon = id_shoes }, callback); }

        public void BuyAddonEquipment(string id_equipment, Action<BuyAddonResponseVO> callback) { Request(MossActions.BUY_ADDON_EQUIPMENT, new AddonVO { id_addon = id_equipment }, callback); }

        #endregion

        #region training

        public void TrainingStats(Action<TrainingStatsResponseVO> callback) { Request(MossActions.TRAINING_STATS, null, callback); }

        public void TrainingStatsUser(Action<TrainingStatsUserResponseVO> callback) { Request(MossActions.TRAINING_STATS_USER, null, callback); }

        /// <summary>
        /// Answered by the TRAINING_STARTED push; the training packets that follow reach the screens
        /// through messageEvent.
        /// </summary>
        public void TrainingRequest() { Call(MossActions.TRAINING_REQUEST); }

        /// <summary>
        /// Like RoundGetQuestion, but sent under the training action with the current
        /// Core.Language.
        /// </summary>
        public void TrainingRound(int level) { Call(MossActions.TRAINING_ROUND, new MossGetQuestionData { level = level, lang = Core.Language }); }

        /// <summary>
        /// The training result packet carries the chosen answer, the side and the round number.
        /// </summary>
        public void TrainingRoundResult(int answer, string side, int round) { Call(MossActions.TRAINING_ROUND_RESULT, new MossRoundShootResultData { answer = answer, side = side, round = round }); }

        /// <summary>
        /// Sends the session totals of rounds, goals and saves, with no reply handled here.
        /// </summary>
        public void TrainingFinish(int rounds, int goals, int saves) { Call(MossActions.TRAINING_FINISH, new TrainingFinishData { rounds = rounds, goals = goals, saves = saves }); }

        #endregion

        #region tournaments

        public void TournamentList(Action<TournamentListResponseVO> callback) { Request(MossActions.TOURNAMENT_LIST, null, callback); }

        public void TournamentPastList(Action<TournamentListResponseVO> callback) { Request(MossActions.PAST_TOURNAMENT_LIST, null, callback); }

        /// <summary>
        /// The password is already an MD5, or null for a tour without one.
        /// </summary>
        public void TournamentRegisteredPlayers(int tournamentId, string password, Action<TournamentDetailsResponseVO> callback)
        {
            // This VO takes the tour id as text, while TourIdVO takes it as an int.
            Request(MossActions.REGISTERED_PLAYERS, new TourRegisteredPlayersRequestVO { id_tour = tournamentId.ToString(), password = password }, callback);
        }

        public void TournamentStadingsList(int id_tour, Action<TournamentStandingsResponseVO> callback) { Request(MossActions.STANDINGS_LIST, new TourIdVO { id_tour = id_tour }, callback); }

        /// <summary>
        /// The date text (invariant culture, the player's local time) goes out as unix seconds and
        /// the password as its MD5, the form the join request checks.
        /// </summary>
        public void TournamentCreate(string name, string date, int buyin, int maxPlayers, string password, Action<TournamentAddPlayerResponseVO> callback)
        {
            // Under the invariant culture, the date text is read in month/day order, and text that
            // cannot be parsed throws FormatException before anything is sent. Because the parsed
            // value has no time zone, ToUniversalTime treats it as local time. A null password
            // stays null, while any other value, even an empty one, is hashed.
            Request(MossActions.ADD_TOURNAMENT, new TournamentAddRequestVO { name = name, date = DateUtil.ConvertToTimestamp(Convert.ToDateTime(date, System.Globalization.CultureInfo.InvariantCulture).ToUniversalTime()), buyin = buyin,
                maxPlayers = maxPlayers, password = password == null ? null : SecurityUtil.CalculateMD5Hash(password) }, callback);
        }

        /// <summary>
        /// Adding and removing a player both take only the tour id and reply with
        /// TournamentAddPlayerResponseVO.
        /// </summary>
        public void TournamentAddPlayer(int id_tour, Action<TournamentAddPlayerResponseVO> callback) { Request(MossActions.TOURNAMENT_ADD_PLAYER, new TourIdVO { id_tour = id_tour }, callback); }

        public void TournamentRemovePlayer(int id_tour, Action<TournamentAddPlayerResponseVO> callback) { Request(MossActions.TOURNAMENT_REMOVE_PLAYER, new TourIdVO { id_tour = id_tour }, callback); }

        /// <summary>
        /// Answered by a TOUR_TABLE packet, which the tour lobby reads through messageEvent.
        /// </summary>
        public void TourTable(int id_tour) { Call(MossActions.TOUR_TABLE, new TourIdVO { id_tour = id_tour }); }

        /// <summary>
        /// Sent without a callback; the quit shows up as a TOUR_QUIT packet.
        /// </summary>
        public void TourQuit(int id_tour) { Call(MossActions.TOUR_QUIT, new TourIdVO { id_tour = id_tour }); }

        /// <summary>
        /// Tour chat carries the tour id; game chat (SendGameChatMessage) sends the same VO without
        /// it.
        /// </summary>
        public void TourSendChatMessage(string text, int id_tour) { Call(MossActions.TOUR_CHAT, new ChatVO { chat = text, id_tour = id_tour }); }

        #endregion

        #region lobby and match requests

        /// <summary>
        /// Fills the base overload's other arguments with 0, GET_USERS_ALL and null.
        /// </summary>
        public void GetUsers(string room, int limit) { GetUsers(room, limit, 0, GET_USERS_ALL, null); }

        /// <summary>
        /// Sends an empty status string.
        /// </summary>
        public void UpdateStatus() { UpdateStatus(string.Empty); }

        /// <summary>
        /// Automatic search for a league opponent.
        /// </summary>
        public void GameRequest() { Call(MossActions.GAME_REQUEST, new GameChallengeVO { type = "league" }); }

        /// <summary>
        /// A challenge to one user; the division is the room the challenged user is looked up in.
        /// </summary>
        public void GameRequest(string id_user, string type, string division) { Call(MossActions.GAME_REQUEST, new GameChallengeVO { id = id_user, type = type, room = division }); }

        /// <summary>
        /// Accepting and rejecting both name the challenger's id; cancelling sends no argument.
        /// </summary>
        public void GameRequestAccepted(string userId) { Call(MossActions.GAME_REQUEST_ACCEPTED, new RequestData { id_opponent = userId }); }

        public void GameRequestRejected(string userId) { Call(MossActions.GAME_REQUEST_REJECTED, new RequestData { id_opponent = userId }); }

        public void GameRequestCancelled() { Call(MossActions.GAME_REQUEST_CANCELED); }

        #endregion

        #region match

        /// <summary>
        /// Match calls send no callback; their outcomes come back as the ROUND_*, USE_* and
        /// GAME_END pushes handled in OnPushMessage.
        /// </summary>
        public void PlayerSetAsReady() { Call(MossActions.GAME_PLAYER_READY); }

        /// <summary>
        /// The question comes back under the same ROUND_GET_QUESTION action and raises
        /// GameRoundGetQuestion_Evt.
        /// </summary>
        public void RoundGetQuestion(int level) { Call(MossActions.ROUND_GET_QUESTION, new MossGetQuestionData { level = level, lang = Core.Language }); }

        public void RoundShootResult(int answer, int round, string side) { Call(MossActions.ROUND_SHOOT_RESULT, new MossRoundShootResultData { answer = answer, round = round, side = side }); }

        /// <summary>
        /// Sends only round and side; no answer is set.
        /// </summary>
        public void RoundSideResult(int round, string side) { Call(MossActions.ROUND_SIDE_RESULT, new MossRoundShootResultData { round = round, side = side }); }

        /// <summary>
        /// The result comes back as a USE_JOKER push and is raised as PlayerUseJoker_Evt with the
        /// new QuestionData.
        /// </summary>
        public void PlayerUseJoker() { Call(MossActions.USE_JOKER); }

        /// <summary>
        /// The outcome comes back as PlayerUseReplaceQuestion_Evt, true only for code 0.
        /// </summary>
        public void PlayerUseReplaceQuestion() { Call(MossActions.USE_REPLACE); }

        public void GameCancel() { Call(MossActions.GAME_CANCELLED); }

        /// <summary>
        /// The text goes out as given. On receipt, ChatText turns predefined message ids into their
        /// text.
        /// </summary>
        public void SendGameChatMessage(string text) { Call(MossActions.GAME_CHAT, new ChatVO { chat = text }); }

        #endregion
    }
}
