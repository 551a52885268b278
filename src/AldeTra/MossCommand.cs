/*
 * String names of the commands exchanged over Moss, held as constants so every caller spells them
 * the same way. Most names start with an underscore and pair actions on the connection, users,
 * rooms, invocation, timing and ping or pong. As an internal static class it cannot be
 * instantiated and is not part of the public API.
 */
#pragma warning disable

namespace AldeTra
{
    internal static class MossCommand
    {
        public const string CONNECT = "_connect";
        public const string VALIDATE_VERSION = "_validateVersion";
        public const string DISCONNECT = "_disconnect";
        public const string UPDATE_STATUS = "_updateStatus";
        public const string UPDATE_AVAILABILITY = "_updateAvailability";
        public const string GET_USER = "_getUser";
        public const string GET_USERS = "_getUsers";
        public const string GET_USERS_COUNT = "_getUsersCount";
        public const string SET_DATA = "_setData";
        public const string GET_ROOMS = "_getRooms";
        public const string JOIN_ROOM = "_joinRoom";
        public const string UPDATE_ROOM = "_updateRoom";
        public const string RANDOM_PLAYER = "_randomPlayer";
        public const string INVOKE = "_invoke";
        public const string INVOKE_ON_ROOM = "_invokeOnRoom";
        public const string INVOKE_ON_ALL = "_invokeOnAll";
        public const string SET_TIME_OUT = "_setTimeOut";
        public const string LOG = "_log";
        public const string TOKEN = "_token";
        public const string SERVER_TIME = "_serverTime";
        public const string PING = "_ping";
        public const string PONG = "_pong";
        /// <summary>
        /// Unlike the underscore-prefixed command names above, THUMP and PIPE are single
        /// punctuation characters.
        /// </summary>
        public const string THUMP = "@";
        public const string PIPE = "|";
    }
}
