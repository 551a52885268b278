/*
 * Holds the event names used by the analytics helpers for login, sign-up, matches and joining or
 * leaving a tour. Each string is identical to its constant's name.
 */
namespace AldeTra
{
    public class AnalyticsEvents
    {
        public const string USER_LOGIN = "USER_LOGIN";
        public const string USER_SIGNUP = "USER_SIGNUP";
        public const string GUEST_LOGIN = "GUEST_LOGIN";
        public const string USER_PLAY_MATCH = "USER_PLAY_MATCH";
        public const string USER_JOIN_TOUR = "USER_JOIN_TOUR";
        public const string USER_QUIT_TOUR = "USER_QUIT_TOUR";
    }
}
