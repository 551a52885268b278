/*
 * Name tables for actions and for numeric error codes. MossActions gives each action a fixed
 * string value, and renaming a constant changes nothing at run time, but changing a value changes
 * every comparison or message built from it. MossErrors groups codes by request kind, and the same
 * numbers repeat across groups.
 */
using System;
using UnityEngine;

namespace AldeTra
{
  [Serializable]
  public class MossActions
  {
    /// <summary>
    /// Account and login actions. These and most requests below carry an "API_" prefix in their
    /// value, unlike the room, training round, gameplay and tournament event names.
    /// </summary>
    public const string LOGIN = "API_LOGIN";
    public const string REGIST = "API_REGIST";
    public const string PROFILE_UPDATE = "API_PROFILE_UPDATE";
    public const string DELETE_ACCOUNT = "API_DELETE_ACCOUNT";
    public const string CREDITS = "API_CREDITS";
    public const string RESET_PASSWORD = "API_RESET_PASSWORD";

    /// <summary>
    /// Room membership actions, without the "API_" prefix.
    /// </summary>
    public const string USER_JOIN_ROOM = "USER_JOIN_ROOM";
    public const string USER_LEAVE_ROOM = "USER_LEAVE_ROOM";

    public const string GET_USER = "API_GET_USER";
    public const string GET_ADVERSARY = "API_GET_ADVERSARY";
    public const string USER_VS = "API_USER_VS";
    public const string UPDATE_SEMANAL = "API_UPDATE_SEMANAL";
    public const string REPORT_BUG = "API_REPORT_BUG";
    public const string LAST_SEASON_SUMMARY = "API_LAST_SEASON_SUMMARY";
    public const string LOGO_UPDATE = "API_LOGO_UPDATE";
    public const string QUESTION_REPORT = "API_QUESTION_REPORT";
    public const string STADIUM_MESSAGE = "API_STADIUM_MESSAGE";
    public const string PAST_SEASONS = "API_PAST_SEASONS";
    public const string CHAMPIONSHIP_TABLE = "API_CHAMPIONSHIP_TABLE";
    public const string FRIEND_ADD = "API_FRIEND_ADD";
    public const string FRIEND_REMOVE = "API_FRIEND_REMOVE";
    public const string FRIEND_LIST = "API_FRIEND_LIST";
    public const string STADIUM_SEATS_ADD = "API_STADIUM_SEATS_ADD";
    public const string STADIUM_SEATS_REMOVE = "API_STADIUM_SEATS_REMOVE";
    public const string SPONSORS_LIST = "API_SPONSORS_LIST";
    public const string SPONSORS_UPDATE = "API_SPONSORS_UPDATE";
    public const string SPONSORS_USER = "API_SPONSORS_USER";
    public const string KEEPER_UPDATE = "API_KEEPER_UPDATE";
    public const string OVERALL_STATS = "API_OVERALL_STATS";

    /// <summary>
    /// Team news, finance, museum, messaging and question suggestion requests.
    /// </summary>
    public const string TEAM_NEWS = "API_TEAM_NEWS";
    public const string FINANCIALS = "API_FINANCIALS";
    public const string MUSEUM = "API_MUSEUM";
    public const string MESSAGES_INBOX = "API_MESSAGES_INBOX";
    public const string MESSAGES_UNREAD = "API_MESSAGES_UNREAD";
    public const string MESSAGES_OUTBOX = "API_MESSAGES_OUTBOX";
    public const string MESSAGES_SEND = "API_MESSAGES_SEND";
    public const string MESSAGES_SET_READ = "API_MESSAGES_SET_READ";
    public const string MESSAGES_REPORT = "API_MESSAGES_REPORT";
    public const string SUGGEST_QUESTION = "API_SUGGEST_QUESTION";

    public const string TRAINING_STATS = "API_TRAINING_STATS";
    public const string TRAINING_STATS_USER = "API_TRAINING_STATS_USER";

    /// <summary>
    /// Training round flow names have no "API_" prefix, while the two training stats requests above
    /// do.
    /// </summary>
    public const string TRAINING_ROUND = "TRAINING_ROUND";
    public const string TRAINING_ROUND_RESULT = "TRAINING_ROUND_RESULT";
    public const string TRAINING_FINISH = "TRAINING_FINISH";
    public const string TRAINING_STARTED = "TRAINING_STARTED";

    public const string TRAINING_REQUEST = "TRAINING_REQUEST";

    /// <summary>
    /// Tournament listing, registration, removal and creation requests.
    /// </summary>
    public const string TOURNAMENT_LIST = "API_TOURNAMENT_LIST";
    public const string PAST_TOURNAMENT_LIST = "API_PAST_TOURNAMENT_LIST";
    public const string REGISTERED_PLAYERS = "API_REGISTERED_PLAYERS";
    public const string TOURNAMENT_ADD_PLAYER = "API_TOURNAMENT_ADD_PLAYER";
    public const string TOURNAMENT_REMOVE_PLAYER = "API_TOURNAMENT_REMOVE_PLAYER";
    public const string ADD_TOURNAMENT = "API_ADD_TOURNAMENT";

    

    public const string STANDINGS_LIST_MONTH = "API_STANDINGS_LIST_MONTH";
    public const string STANDINGS_LIST = "API_STANDINGS_LIST";
    public const string GET_TOURNAMENT_INFO = "API_GET_TOURNAMENT_INFO";
    /// <summary>
    /// The constant is HALL_OF_FAME, but its value is "API_GET_HALL_OF_FAME", so search by value
    /// when tracing it.
    /// </summary>
    public const string HALL_OF_FAME = "API_GET_HALL_OF_FAME";

    /// <summary>
    /// Value is "API_GET_HOME_NEWS", with GET in the string but not in the name.
    /// </summary>
    public const string HOME_NEWS = "API_GET_HOME_NEWS";
    /// <summary>
    /// Payment orders: PayPal order creation and confirmation, and in-app purchase orders.
    /// </summary>
    public const string PAYPAL_NEW_ORDER = "API_PAYPAL_NEW_ORDER";
    public const string PAYPAL_CONFIRM_ORDER = "API_PAYPAL_CONFIRM_ORDER";
    public const string IAP_NEW_ORDER = "API_IAP_NEW_ORDER";

    /// <summary>
    /// Addon shop: listing, and separate buy actions for general addons, shoes and equipment.
    /// </summary>
    public const string GET_ADDONS = "API_GET_ADDONS";
    public const string BUY_ADDON = "API_BUY_ADDON";
    public const string BUY_ADDON_SHOES = "API_BUY_ADDON_SHOES";
    public const string BUY_ADDON_EQUIPMENT = "API_BUY_ADDON_EQUIPMENT";

    public const string GET_SERVER_HOUR = "API_GET_SERVER_HOUR";

   




    /// GAMEPLAY
    public const string USE_JOKER = "USE_JOKER";
    public const string USE_REPLACE = "USE_REPLACE";
    /// <summary>
    /// The value is lower-case "use_addon", unlike every other value here, so it cannot be rebuilt
    /// from the constant name.
    /// </summary>
    public const string USE_ADDON = "use_addon";
    public const string GAME_CHAT = "GAME_CHAT";
    
    /// <summary>
    /// Per-round steps; the shoot and side results are separate actions from the overall
    /// ROUND_RESULT.
    /// </summary>
    public const string ROUND_START = "ROUND_START";
    public const string ROUND_GET_QUESTION = "ROUND_GET_QUESTION";
    public const string ROUND_RESULT = "ROUND_RESULT";
    public const string ROUND_SHOOT_RESULT = "ROUND_SHOOT_RESULT";
    public const string ROUND_SIDE_RESULT = "ROUND_SIDE_RESULT";
    
    public const string GAME_END = "GAME_END";
    public const string GAME_CANCELLED = "GAME_CANCELLED";

    public const string GAME_START = "GAME_START";
    public const string GAME_PLAYER_READY = "GAME_PLAYER_READY";

    /// <summary>
    /// Outcomes of a game request: timeout, rejection, acceptance, cancellation, unavailability and
    /// NO_ONE.
    /// </summary>
    public const string GAME_HANDSHAKE_TIMEOUT = "GAME_HANDSHAKE_TIMEOUT";
    public const string GAME_REQUEST_REJECTED = "GAME_REQUEST_REJECTED";
    public const string GAME_REQUEST_ACCEPTED = "GAME_REQUEST_ACCEPTED";
    public const string GAME_REQUEST_CANCELED = "GAME_REQUEST_CANCELED";
    public const string GAME_REQUEST = "GAME_REQUEST";
    public const string GAME_REQUEST_UNAVAILABLE = "GAME_REQUEST_UNAVAILABLE";
    public const string GAME_REQUEST_NO_ONE = "GAME_REQUEST_NO_ONE";
    public const string GAME_STARTING = "GAME_STARTING";
    /// GAMEPLAY


    public const string TOUR_QUIT = "TOUR_QUIT";
    /// <summary>
    /// Tournament lifecycle names, from chat, table and start through not happening and finished.
    /// </summary>
    public const string TOUR_CHAT = "TOUR_CHAT";
    public const string TOUR_GAME_END = "TOUR_GAME_END";
    public const string TOUR_TABLE = "TOUR_TABLE";
    public const string TOUR_STARTING = "TOUR_STARTING";
    public const string TOUR_START = "TOUR_START";
    public const string TOUR_NOT_HAPPENING = "TOUR_NOT_HAPPENING";
    public const string TOUR_FINISHED = "TOUR_FINISHED";

    /// <summary>
    /// Events inside a tournament round, plus the user-scored and prize notices.
    /// </summary>
    public const string TOUR_ROUND_START = "TOUR_ROUND_START";
    public const string TOUR_ROUND_END = "TOUR_ROUND_END";
    public const string TOUR_USER_SCORED = "TOUR_USER_SCORED";
    public const string TOUR_PRIZE = "TOUR_PRIZE";
    
  }


  /// <summary>
  /// The same number means different things in different groups, so a code must be read against the
  /// request that produced it. For example, 2 is an HTTP request error for in-app purchases but an
  /// already-friend error for friends.
  /// </summary>
  [Serializable]
  public class MossErrors
  {
    /// <summary>
    /// Login and registration codes are distinct powers of two from 0x1 to 0x400, so several can be
    /// OR-ed into one value and tested with &amp;. For example, 0x21 is 0x1 | 0x20: email invalid
    /// plus club name required.
    /// </summary>
    public const int ERR_LOGIN_EMAIL_INVALID = 0x1;
    public const int ERR_LOGIN_EMAIL_IN_USE = 0x2;
    public const int ERR_LOGIN_EMAIL_REQUIRED = 0x4;
    public const int ERR_LOGIN_CLUB_NAME_INVALID = 0x8;
    public const int ERR_LOGIN_CLUB_NAME_IN_USE = 0x10;
    public const int ERR_LOGIN_CLUB_NAME_REQUIRED = 0x20;
    public const int ERR_LOGIN_PASSWORD_MD5_REQUIRED = 0x40;
    public const int ERR_LOGIN_NAME_INVALID = 0x80;
    public const int ERR_LOGIN_NAME_REQUIRED = 0x100;
    public const int LOGIN_ERR_BIOGRAPHY_REQUIRED = 0x200;
    public const int LOGIN_ERR_BIOGRAPHY_INVALID = 0x400;

    /// <summary>
    /// In-app purchase codes 1, 2, 4 and 8 are also distinct bits.
    /// </summary>
    public const int INAPP_ERR_INVALID_TOKEN = 1;
    public const int INAPP_ERR_HTTP_REQUEST = 2;
    public const int INAPP_ERR_INVALID_PURCHASE = 4;
    public const int INAPP_ERR_STORING_PURCHASE = 8;

    /// <summary>
    /// Friends and stadium codes are plain 1 and 2 within their groups.
    /// </summary>
    public const int FRIENDS_ERR_LIMIT_EXCEED = 1;
    public const int FRIENDS_ERR_ALREADY_FRIEND = 2;

    public const int STADIUM_ERR_MINIMUM_LIMIT_EXCEED = 1;
    public const int STADIUM_ERR_NOT_ENOUGH_CREDITS = 2;

    /// <summary>
    /// Tournament codes are the bits 1 to 16, so 24 is 8 | 16, the two password codes together.
    /// </summary>
    public const int ERR_TOUR_NOT_ENOUGH_CREDITS = 1;
    public const int ERR_TOUR_ADD_PLAYER = 2;
    public const int ERR_TOUR_CREATE = 4;
    public const int ERR_TOUR_AUTH_PASSWORD_INVALID = 8;
    public const int ERR_TOUR_AUTH_PASSWORD_REQUIRED = 16;
  }
}
