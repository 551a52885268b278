/*
 * Starts the Facebook SDK, logs in with read permissions, and asks the Graph API for the user's
 * name, email and locale. Init and Login can both lead to a login. When the SDK is not yet ready,
 * the wish to log in is kept in _loginOnInit until OnFbInit runs. OnLogin saves the access token's
 * user id and token string on Core.main.player. It then reports to OnRequestResult listeners with
 * a dictionary whose "error" key tells them whether the login succeeded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;

namespace AldeTra
{

    /// <summary>
    /// A named subclass is used because UnityEvent with a generic argument has to be given a
    /// concrete type before Unity can use it.
    /// </summary>
    public class FBEvent : UnityEvent<IDictionary<string, object>> {}

    public class FacebookController : MonoBehaviour
    {

        /// <summary>
        /// Stores a login request that arrives before the SDK has finished starting. OnFbInit reads
        /// this flag and clears it.
        /// </summary>
        private bool _loginOnInit = false;

        /// <summary>
        /// These are the read permissions asked for at login. Removing email would stop the Graph
        /// call below from returning an email address.
        /// </summary>
        public string[] permissions = new string[] {
            "public_profile",
            "email",
            "user_friends"
        };

        public FBEvent OnRequestResult = new FBEvent();

        public void Init(bool loginAfter = true)
        {
            if (!FB.IsInitialized)
            {
                _loginOnInit = loginAfter;
                // Initialize the Facebook SDK
                FB.Init(OnFbInit, null);
            }
            else
            {
                if (loginAfter)
                {
                    // The SDK is already started, so login begins at once and the _loginOnInit
                    // flag is not touched.
                    FB.LogInWithReadPermissions(permissions, OnLogin);
                }

            }
        }

        private void DeepLinkCallback(IAppLinkResult result)
        {
            if (!string.IsNullOrEmpty(result.Url))
            {
                Log.doLog("FB DeepLinkCallback URL: " + result.Url);
            }
            else {
                Log.doLog("FB DeepLinkCallback URL null!");
            }
        }

        public void Login()
        {

            if (!FB.IsInitialized)
            {
                // Init is called with its default loginAfter of true, so the login goes ahead once
                // OnFbInit runs.
                Init();
            }
            else
            {
                FB.LogInWithReadPermissions(permissions, OnLogin);
            }
        }
        private void OnFbInit()
        {
            if (FB.IsInitialized)
            {
                // Signal an app activation App Event
                FB.ActivateApp();
                if (_loginOnInit)
                {
                    // The flag is cleared before logging in, so a second init callback does not
                    // start a second login.
                    _loginOnInit = false;
                    FB.LogInWithReadPermissions(permissions, OnLogin);
                }

                // Deferred app link data is fetched after each successful init. The result is only
                // written to the log.
                FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
            }
            else
            {
                Log.doLog("Failed to Initialize the Facebook SDK");
            }
        }

        private void OnLogin(ILoginResult result)
        {

            // The token is read before the Graph call, so the closure below adds this same token
            // object to the result.
            AccessToken accessToken = AccessToken.CurrentAccessToken;
            Log.doLog("FKBOOK RAW RESULT_1 received");

            if (FB.IsLoggedIn)
            {
                // The id and token are saved before the Graph request, so a Graph error still
                // leaves them stored on the player.
                Core.main.player.SaveFacebookID(accessToken.UserId);
                Core.main.player.SaveFacebookToken(accessToken.TokenString);
                FB.API("/me?fields=name,email,locale", HttpMethod.GET, graphResult =>
                {

                    Log.doLog("FKBOOK RAW RESULT_2 : " + graphResult.RawResult);
                    if (!string.IsNullOrEmpty(graphResult.Error))
                    {
                        Log.doLog("could not get email address");
                        // On a Graph error the listeners get a result with error set to true.
                        OnRequestResult.Invoke(new Dictionary<string, object> { { "error", true } });
                        return;
                    }

                    var resultData = graphResult.ResultDictionary;
                    if (resultData != null)
                    {
                        // The token is added under the key "token" and error is set to false, so
                        // listeners can branch on the same key as in the failure cases.
                        resultData.Add("token", accessToken);
                        resultData["error"] = false;
                        OnRequestResult.Invoke(resultData);
                    }

                });
            }
            else
            {
                // On a failed or cancelled login, the SDK's own result dictionary is sent to
                // listeners with error set to true.
                result.ResultDictionary["error"] = true;
                OnRequestResult.Invoke(result.ResultDictionary);
            }
        }
    }
}
