/*
 * Runs the login screen. Awake wires it to the shared Core player, API and Moss connection, and
 * Start then tries an automatic login from saved credentials before falling back to manual
 * name-and-password, Facebook or guest login. Name-and-password logins wait in a coroutine until
 * Moss reports both connection flags, then pass credentials to the user API. The Moss login event
 * then syncs server time, publishes club data and loads the next scene. A failed login restores
 * the form, shows the fail panel and resets the socket timeout.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AldeTra
{
	public class LoginController : MonoBehaviour
	{
		/// <summary>
		/// Scene loaded after a successful login or connection.
		/// </summary>
		public string			OnLoginScene = "Home";

		public InputField		username		= null;
		public InputField		password		= null;
		public GameObject		PopUp			= null;
		public GameObject		infoPanel		= null;
		public FailPanel		FailPanel		= null;
		public ResetPassPanel	resetPassPanel	= null;
		public RegisterPanel	registerPanel	= null;

		public GameObject		versionErrorPanel = null;


		// Private Members
		private ApiController	_api		= null;
		private PlayerController _player	= null;
		private EnableAllButtons _allButtons = null;
		private MossPQ			_moss		= null;

		private UserAPI			_userAPI	= null;


		// State
		private bool				_checkingMoss		= false;

		private bool				_tryingAutoLogin	= false;

		//-----------------------------------------------------------------------
		// Unity Funcs
		//-----------------------------------------------------------------------
		private void Awake()
		{
			// Without Core the references stay null, which OnDestroy checks for.
			if (!Core.IsSet) {
				return;
			}

			_checkingMoss	= true;

			_player			= Core.main.player;
			_api			= Core.main.API;
			_moss			= Core.main.moss;
			_userAPI		= _api.user;

			Core.notify.HideAll();

			_player.OnResetPassword += OnPasswordResetted;
		}

		private void OnPasswordResetted(bool success)
		{
			// Buttons come back only on success; the reset panel is told the result either way and
			// the fail panel is hidden.
			if (success)
				_allButtons.on();
			
			resetPassPanel.OnPasswordResetted(success);
			FailPanel.Hide();
		}

		void Start ()
		{
			// Handlers are attached in Start, after Awake has set _moss.
			_moss.UserAPILogin_Evt	+=	UserAPILogin_Handler;
			_moss.loginAuthError += OnUserLoginFailed;	
			_moss.versionValidationError += OnVersionValidationFail;
			
			_allButtons = GetComponent <EnableAllButtons>();

			ViewLoginNormal();
			TryAutoLogin();

			// Covers a version check that had already failed before the handler was attached.
			if(!_moss.ValidVersion)
			{
				OnVersionValidationFail();
			}
		}

		void TryAutoLogin()
		{
			Log.doLog("TRY AUTO LOGIN!");

			// With saved data the username is always filled in, but the password only when Core
			// allows auto login.
			if (_player.SavedData != null)
			{
				username.text = _player.SavedData.username;

				if (!Core.Instance.tryAutoLogin)
				{
					return;
				}

				password.text = _player.SavedData.password;

				// A saved Facebook id takes priority over a saved name and password.
				if (!string.IsNullOrEmpty(_player.SavedData.facebookID))
				{
					_tryingAutoLogin = true;
					DoLogin(true);
				}
				else
				{
					if (!string.IsNullOrEmpty(_player.SavedData.username) && !string.IsNullOrEmpty(_player.SavedData.password))
					{
						_tryingAutoLogin = true;
						// Saved passwords are passed as already hashed.
						DoLogin(false, true);
					}
					else
						ViewLoginNormal();
				}
			}
			else
			{
				ViewLoginNormal();
			}
		}

		//-----------------------------------------------------------------------
		// Members
		//-----------------------------------------------------------------------
		public void DoLogin(bool addFacebook = false, bool isPassHashed = false)
		{
			Log.doLog(">>> DoLogin <<<");
			_allButtons.off();

			ViewLoading();

			StartCoroutine(TryLoginAfterMossConnected(addFacebook, isPassHashed));
		}

		/// <summary>
		/// Parameterless overload so the Unity context menu can call it; it logs in by name and
		/// password.
		/// </summary>
		[ContextMenu("DoLogin")]
		public void DoLogin()
		{
			Log.doLog(">>> DoLogin <<<");
			_allButtons.off();

			ViewLoading();

			StartCoroutine(TryLoginAfterMossConnected());
		}

		IEnumerator TryLoginAfterMossConnected(bool addFacebook = false, bool isPassHashed = false)
		{
			Log.doLog(">>> TryLoginAfterMossConnected <<<");

			// Polls once per frame, with no time limit, until both flags are true.
			while (!_moss.IsConnected || !_moss.HasServerConnection)
		    {
		        yield return null;
		    }

			ApiLogin(addFacebook, isPassHashed);
			yield return null;
		}

		private void ApiLogin(bool addFacebook = false, bool isPassHashed = false)
		{
			if (!addFacebook)
			{
				_userAPI.ConnectNormal(username.text, password.text, string.Empty, isPassHashed);
			}
			else
			{
				_userAPI.ConnectFacebook(_player.SavedData.facebookID, _player.SavedData.facebookToken);
			}
		}

		private void UserAPILogin_Handler(LoginResponseVO response)
		{
			// Unsubscribes itself so a later login event does not run this again.
			_moss.UserAPILogin_Evt -= UserAPILogin_Handler;

			_allButtons.off();
			_checkingMoss = false;

			// Offset of server time over the local timestamp; a server time of 1000 against a
			// local 990 gives 10.
			_moss.timeStampDifference = response.time - DateUtil.ConvertToTimestamp(System.DateTime.Now);
			Core.main.ServerTime.StartTicking(response.time);

			Core.main.player.OnLogin(response);

			ViewLoading();

			_moss.UpdateAvailability(false);
			// Publishes the club name, division and country id from the response as the user's
			// Moss data.
			_moss.SetDataMulti ( new System.Collections.Generic.Dictionary<string, string>() {
				{ PQMossUserVO.KEY_CLUB_NAME, response.club_name },
				{ PQMossUserVO.KEY_DIVISION, response.id_division.ToString() },
				{ PQMossUserVO.KEY_COUNTRY_CODE, response.id_country.ToString() }
			});

			if (registerPanel.gameObject.activeSelf)
			{
				registerPanel.Hide();
			}

			SceneManager.LoadScene(OnLoginScene);
		}

		public void DoLoginGuest()
		{
			infoPanel.SetActive(true);
			// Guest login skips the connection-wait coroutine and calls the API directly.
			_userAPI.ConnectGuest();
		}

		private void ViewLoginNormal()
		{
			_allButtons.on();
			
			infoPanel.SetActive(false);
			FailPanel.Hide();
			PopUp.SetActive(true);
		}

		private void ViewLoading()
		{
			_allButtons.off();
			
			infoPanel.SetActive(true);
			FailPanel.Hide();
			PopUp.SetActive(true);
		}
		
		private void ViewLoginFailed(string msg)
		{
			_allButtons.on();
			
			infoPanel.SetActive(false);
			PopUp.SetActive(true);
			FailPanel.Show(msg);

			resetPassPanel.SetEmail(username.text);
		}


		public void DoFacebookLogin ()
		{
			ViewLoading();

			// Socket timeout is disabled during Facebook login; OnUserLoginFailed restores the
			// default.
			_moss.SetSocketTimeOut(Moss<PQMossUserVO>.SOCKET_TIMEOUT_DISABLED);
			_api.user.LoginFB();
		}

		public void OpenRegisterPanel()
		{
			PopUp.SetActive(false);
			registerPanel.Show();
		}

		//-----------------------------------------------------------------------
		// Functions
		//-----------------------------------------------------------------------
		void Update()
		{
			if (_checkingMoss)
			{

			}
		}

		void OnDestroy()
		{
			// Awake may have returned before setting these references.
			if (!_player || !_moss) { return; }

			Log.doLog("OnDestroy events!!");
			_player.OnResetPassword -= OnPasswordResetted;
			_moss.connectEvent -= OnConnected;
			_moss.errorEvent -= OnError;
			_moss.UserAPILogin_Evt -= UserAPILogin_Handler;
			_moss.loginAuthError -= OnUserLoginFailed;	
			_moss.versionValidationError -= OnVersionValidationFail;
			StopAllCoroutines();
		}

		private void OnError(string msg)
		{
			Log.doLog("OnError - " + msg);

			_allButtons.on();
			_checkingMoss = true;
			Core.notify.Show(NotifyType.Error, MultiLangText.Translate("connection_error"), MultiLangText.Translate("connection_error_message"));

		}

		private void OnConnected()
		{
			Log.doLog(this + " OnConnected");

			_checkingMoss = false;

			_allButtons.off();

			ViewLoading();

			_moss.UpdateAvailability(false);
			// Same data as in UserAPILogin_Handler, but taken from the player object instead of a
			// login response.
			_moss.SetDataMulti ( new System.Collections.Generic.Dictionary<string, string>() {
				{ PQMossUserVO.KEY_CLUB_NAME, _player.ClubName },
				{ PQMossUserVO.KEY_DIVISION, _player.Division.ToString() },
				{ PQMossUserVO.KEY_COUNTRY_CODE, _player.CountryId.ToString() }
			});

			if (registerPanel.gameObject.activeSelf)
			{
				registerPanel.Hide();
			}

			SceneManager.LoadScene(OnLoginScene);
		}

		public void TryAgainLogin()
		{
			ViewLoginNormal();
		}

		private void OnVersionValidationFail()
		{
			Debug.LogWarning("Invalid version!");
			versionErrorPanel.SetActive(true);
		}

		private void OnUserLoginFailed()
		{
			Log.doLog("failed");

			_allButtons.on();
			_checkingMoss = true;
			// The saved password in the field is a hash, which a login by hand would hash again.
			if (_tryingAutoLogin) password.text = string.Empty;
			_tryingAutoLogin = false;
			// Passes an empty message; ViewLoginFailed also fills the reset panel's email with the
			// typed username.
			ViewLoginFailed(string.Empty);
			_moss.SetSocketTimeOut(Moss<PQMossUserVO>.SOCKET_TIMEOUT_DEFAULT);
		}
	}
}
