/*
 * Wraps the inbox and question-suggestion calls of the MossPQ service. Each method forwards its
 * arguments and the caller's callback unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class CommunityAPI
    {
        private MossPQ _moss;
        
        public CommunityAPI()
        {
            _moss = Core.main.moss;
        }

        /// <summary>
        /// The error flag is true, so any call to this method is a compile error and callers must
        /// use FriendsAPI.GetFriendsList instead.
        /// </summary>
        [System.Obsolete("Method is deprecated, please use FriendsAPI.GetFriendsList(Action<FriendListResponseVO> callback) instead.", true)]
        public void GetFriendsList(Action<FriendListResponseVO> callback)
        {
            _moss.GetFriendsList(callback);
        }
        
        
        /** inbox **/
        public void GetUnreadMessages(Action<GenericResponseVO> callback)
        {
            // The reply arrives as a GenericResponseVO and not as a count type, so the caller has
            // to read the unread figure out of that generic response.
            _moss.MessagesUnread(callback);
        }
        public void MessagesInbox(Action<MessageInboxResponseVO> callback)
        {
            _moss.MessagesInbox(callback);
        }
        public void MessageSendTo(string to_user, string message, string subject, Action<GenericResponseVO> callback)
        {
            _moss.MessagesSend(to_user, message, subject, callback);
        }
        /// <summary>
        /// read defaults to true. Passing false marks the message unread again. No callback is
        /// given, so the caller gets no result.
        /// </summary>
        public void SetMessageRead(string id_msg, bool read = true)
        {
            _moss.MessageSetRead(id_msg, read);
        }
        public void CreateQuestion(string question, string answer, string opt1, string opt2, string opt3, string level,Action<GenericResponseVO> callback)
        {
            // The level is sent as a string, and the three wrong options are passed next to the
            // answer in the order given.
            _moss.SuggestQuestion(question, answer, opt1, opt2, opt3, level, callback);
        }

    }
}
