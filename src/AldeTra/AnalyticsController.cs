/*
 * Sends named custom events to Unity Analytics. Most helpers tag the event with the current user
 * id, read from Core.main.player at call time. A handshake failure also records the game model,
 * app version and platform. Sign-up and guest login send an empty payload. Because the user id is
 * read from Core.main.player, any helper that tags the user needs that player object to exist
 * before it is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace AldeTra
{
    public static class AnalyticsController
    {
        /// <summary>
        /// Passes the caller's name and payload through unchanged, for events that have no
        /// dedicated helper below.
        /// </summary>
        public static void ThrowEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Analytics.CustomEvent(customEventName, eventData);
        }

        public static void ThrowHandShakeFail()
        {
            string EventName = AnalyticsErrors.GAME_HANDSHAKE_FAIL;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            
            // Each key is added only once, because Dictionary.Add throws when a key is already
            // present.
            eventData.Add ("user", Core.main.player.UserID);
            // The game model and platform are sent as ToString text, so the dashboard shows their
            // names rather than any structured data.
            eventData.Add ("gameModel", Core.main.gameModel.ToString ());
            eventData.Add ("version", Application.version);
            eventData.Add ("platform", Application.platform.ToString ());
            
            Analytics.CustomEvent(EventName, eventData);
        }
        public static void ThrowChatMessageNotFound(string key)
        {
            string EventName = AnalyticsErrors.GAME_CHAT_MESSAGE_FAIL;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            
            eventData.Add ("user", Core.main.player.UserID);
            // Records which chat message key could not be found, together with the user who asked
            // for it.
            eventData.Add ("key", key);
            
            Analytics.CustomEvent(EventName, eventData);
        }
        public static void ThrowUserLogin()
        {
            string EventName = AnalyticsEvents.USER_LOGIN;
            Dictionary<string, object> eventData = new Dictionary<string, object>();

            eventData.Add ("user", Core.main.player.UserID);
            
            Analytics.CustomEvent(EventName, eventData);
        }
        
        public static void ThrowUserSignUp()
        {
            string EventName = AnalyticsEvents.USER_SIGNUP;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            // No user field is sent, so sign-up events cannot be linked to an account through this
            // payload.
            Analytics.CustomEvent(EventName, eventData);
        }

        public static void ThrowGuestLogin()
        {
            string EventName = AnalyticsEvents.GUEST_LOGIN;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            // The payload is empty, so guest logins are only counted and carry no id.
            Analytics.CustomEvent(EventName, eventData);
        }
        
        public static void ThrowUserPlayMatch()
        {
            string EventName = AnalyticsEvents.USER_PLAY_MATCH;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            
            eventData.Add ("user", Core.main.player.UserID);
            
            Analytics.CustomEvent(EventName, eventData);
        }
        
        public static void ThrowUserJoinTour()
        {
            string EventName = AnalyticsEvents.USER_JOIN_TOUR;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            
            eventData.Add ("user", Core.main.player.UserID);
            
            Analytics.CustomEvent(EventName, eventData);
        }
        
        public static void ThrowUserQuitTour()
        {
            string EventName = AnalyticsEvents.USER_QUIT_TOUR;
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            
            eventData.Add ("user", Core.main.player.UserID);
            
            Analytics.CustomEvent(EventName, eventData);
        }
    }
}
