/*
 * Handles user login and account calls: normal, Facebook, guest and register connections, profile
 * updates, reports, store orders and credits. Most methods forward to the MossPQ service. The
 * Connect methods take no callback, so their results are handled inside MossPQ. A Facebook login
 * runs in two steps. FacebookController first signs in and stores the id and token on the player.
 * FacebookCallback then uses those stored values to connect to the game server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace AldeTra
{
    public class UserAPI
    {

        private ApiController _controller;
        private PlayerController _player;
        private FacebookController _facebook;
        private MossPQ _moss;
        
        public UserAPI(ApiController controller, PlayerController player, FacebookController facebook)
        {
            _controller = controller;
            _player = player;
            _facebook = facebook;
            _moss = Core.main.moss;
        }
        
        public void GetCredits()
        {
            // Credits go to the player's GetCredits_callback through Core.main.player rather than
            // the _player field.
            _moss.GetUserCredits(Core.main.player.GetCredits_callback);
        }

        public void UpdateLogo(int id_logo, Action<GenericResponseVO> callback)
        {
            _moss.LogoUpdate(id_logo, callback);
        }

        /** public API **/
        public void ConnectNormal(string username, string password, string status = "", bool isPassHashed = false)
        {
            // status defaults to an empty string. isPassHashed tells the service whether the
            // password is already hashed.
            _moss.ConnectNormal(username, password, status, isPassHashed);
        }
        public void ConnectFacebook(string fbID, string fbToken)
        {
            _moss.ConnectFacebook(fbID, fbToken);
        }
        public void ConnectGuest()
        {
            _moss.ConnectGuest();
        }
        public void ConnectRegister(string username, string email, string password, string club_name, int id_country, Action<GenericResponseVO> callback)
        {
            _moss.ConnectRegister(username, email, password, club_name, id_country, callback);
        }
		
        public void UserUpdateProfile(string name, string password, int id_country, string club_name, int id_logo, string biography, Action<GenericResponseVO> callback)
        {
            _moss.UserUpdateProfile(name, password, id_country, club_name, id_logo, biography, callback);
        }

        public void UserLastSeasonSummary(Action<LastSeasonSummaryResponseVO> callback)
        {
            _moss.UserLastSeasonSummary(callback);
        }

        public void GetUserByID(int id_user,Action<GetUserResponseVO> callback)
        {
            _moss.GetUserByID(id_user, callback);
        }

        public void UserReportMessage(string msg, Action<GenericResponseVO> callback)
        {
            _moss.UserReportMessage(msg, callback);
        }

	public void UserReportBug(string msg, Action<GenericResponseVO> callback)
	{
	    _moss.UserReportBug(msg, callback);
	}
		
        public void IapNewOrder(string receipt,  string storeSpecificId, Action<GenericResponseVO> callback)
        {
            // Forwards a store purchase receipt and its store-specific id so the server can record
            // the order.
            _moss.IapNewOrder(receipt, storeSpecificId, callback);
        }
		
        public void LoginFB()
        {
            Log.doLog("LoginFB");
            // Old listeners are removed first, so repeated calls to LoginFB do not run
            // FacebookCallback more than once per result.
            _facebook.OnRequestResult.RemoveAllListeners();
            _facebook.OnRequestResult.AddListener(FacebookCallback);
            _facebook.Login();
        }
		
        private void FacebookCallback(IDictionary<string, object> data)
        {
            // The cast needs "error" to be present as a bool, and FacebookController sets it in
            // each branch that reports a result.
            if ((bool)data["error"])
            {
                Log.doLog("facebook error! ");
                // A Facebook failure reaches the player's normal login callback as an Error
                // response, so the same code path handles both kinds of login failure.
                _player.Login_callback(new APIResponseModel()
                {
                    code = APIResponseCode.Error
                    
                });
            }
            else
            {
                // The id and token passed here are the ones FacebookController.OnLogin saved
                // before its Graph request.
                _moss.ConnectFacebook(Core.main.player.FacebookID(), Core.main.player.FacebookToken());
            }
        }

        public void ResetPassword(string email)
        {
            // The reset result goes to PlayerController.ResetPassword_callback and not back to the
            // caller.
            _moss.ResetPassword(email, _player.ResetPassword_callback);
        }
        
        public void GetPlayerVs(string id_opponent, Action<UserVsResponseVO> callback)
        {
            _moss.UserVs(id_opponent, callback);
        }
    }
}
