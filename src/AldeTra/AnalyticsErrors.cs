/*
 * Holds the error event names used by the analytics helpers; each string is identical to its
 * constant's name.
 */
namespace AldeTra
{
    public class AnalyticsErrors
    {
        public const string GAME_HANDSHAKE_FAIL = "GAME_HANDSHAKE_FAIL";
        public const string GAME_CHAT_MESSAGE_FAIL = "GAME_CHAT_MESSAGE_FAIL";
    }
}
