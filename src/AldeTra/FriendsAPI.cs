/*
 * Wraps the friend-list calls of the MossPQ service and forwards each request and callback
 * unchanged. The constructor's arguments are not kept.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class FriendsAPI
    {
        private MossPQ _moss;
        
        public FriendsAPI(ApiController controller, PlayerController player)
        {
            _moss = Core.main.moss;
        }
        
        public void GetFriendsList(Action<FriendListResponseVO> callback)
        {
            _moss.GetFriendsList(callback);
        }
        public void RemoveFriend(int id_user, Action<GenericResponseVO> callback)
        {
            // Friends are identified by a numeric user id here, and the result goes back through
            // the caller's callback.
            _moss.RemoveFriend(id_user, callback);
        }
        public void AddFriend(int id_user, Action<GenericResponseVO> callback)
        {
            _moss.AddFriend(id_user, callback);
        }
    }
}
