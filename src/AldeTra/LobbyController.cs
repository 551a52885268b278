/*
 * Drives the championship lobby screen. On Show it joins the championship room, marks the player
 * available and asks for up to 20 users. It then keeps a cached user array and the on-screen list
 * in step as users join, leave or a full list comes back. Invitations, rejections and game-start
 * messages from the base request controller are mostly answered with popups, and each popup's
 * buttons turn availability on or off and answer the server. Availability decides whether a new
 * invite is shown or rejected at once. Show restarts the timer that Init creates, and Hide undoes
 * the subscriptions Init made.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace AldeTra
{
	[System.Serializable]
	public class APIPurchaseResponse
	{
		public int		id_prod;
		public int		credits;
	}

	public class LobbyController : GameRequestsController, IGameRequestController
	{
		/// <summary>
		/// Static, so it outlives scene loads; Show clears it before starting the league search, so
		/// one setting triggers exactly one automatic search.
		/// </summary>
		public static bool autoSearch = false;

		public GenericList		usersList;


		// Private
		private EnableAllButtons	_allButtons;
		private PopUpOkCancel		_invitePopup;
		private Timer				_getUsersTimer;


		// Public Config
		public float GetUsersTimeout = 6f;


		// Private Members
		private Moss<PQMossUserVO>.User[]		lastUserList = new Moss<PQMossUserVO>.User[]{};

		//-----------------------------------------------------------------------
		// Functions
		//-----------------------------------------------------------------------
		private void Start()
		{
			Show();
		}

		/// <summary>
		/// Show restarts _getUsersTimer, so Init must have built it first; the current game model
		/// is cleared at the end.
		/// </summary>
		public override void Show()
		{
			base.Show();

			_moss.JoinRoom ("championship");
			_moss.UserGetAddons ();

			AudioManager.PlayMusic(false, "music1");
			_moss.UpdateAvailability (true);
			_moss.GetUsers("championship", 20);

			// Start Timeout
			_getUsersTimer.Restart();

			Core.notify.HideAll();

			if (autoSearch)
			{
				autoSearch = false;
				OnLeagueGameButtonClick();
			}
			
			// Clean current data
			Core.main.gameModel = null;
		}

		public override void Hide()
		{
			base.Hide();

			// When there is no connection object, Hide stops after the base call and leaves
			// subscriptions and the timer as they are.
			if (_moss == null)
			{
				return;
			}

			_moss.UpdateAvailability(false);

			usersList.DestroyCurrentList();

			_moss.usersEvent -= OnUsers;
			_getUsersTimer.Stop();
			// With the timer nulled, Update skips ticking it from here on.
			_getUsersTimer = null;
			_moss.userJoinRoomEvent -= OnUserJoin;
			_moss.userLeaveRoomEvent -=OnUserLeave;

			usersList = null;
		}

		void Update()
		{
			// The timer is ticked by hand once per frame and is null after Hide.
			if (_getUsersTimer != null)
			{
				_getUsersTimer.Update();
			}
		}

		protected override void Init ()
		{
			base.Init ();

			// Timer of GetUsersTimeout seconds, 6 by default; when it ends it calls OnTimer.
			_getUsersTimer = new Timer(GetUsersTimeout, true);
			_getUsersTimer.EndTimer.AddListener(OnTimer);
			_moss.usersEvent += OnUsers;

			_allButtons = GetComponent<EnableAllButtons>();
			_moss.userJoinRoomEvent += OnUserJoin;
			_moss.userLeaveRoomEvent += OnUserLeave;

			// Falls back to a GenericList on the same GameObject when none was assigned in the
			// inspector.
			if (!usersList)
			{
				usersList = GetComponent<GenericList>();
			}
			usersList.SelectedItemEvent += OnItemSelected;
		}

		private void OnItemSelected (ListItem item)
		{
			// Only entries whose id parses as an int open a profile; an id of "42" loads profile
			// 42, and any other id does nothing. The player stays unavailable while the profile is
			// open and becomes available again when it closes.
			Moss<PQMossUserVO>.User data = item.Data as Moss<PQMossUserVO>.User;
			int userNumericID;
			if (int.TryParse(data.id, out userNumericID))
			{
				_moss.UpdateAvailability(false);
				Core.notify.HideAll();
				PlayerProfilePopup popup = Core.notify.Show(NotifyType.ProfilePopup) as PlayerProfilePopup;
				popup.Load(userNumericID, true);
				popup.OnCloseEvent += OnCancelledOk;
			}
		}

		private void OnTimer ()
		{
			if (!IsShown)
			{
				return;
			}
		}

		private void OnUserJoin (Moss<PQMossUserVO>.User user)
		{
			// && binds before ||, so this returns when the screen is hidden while a list exists,
			// or when the event is about the local player, whose numeric id is compared as a
			// string.
			if (!IsShown && usersList != null || user.id.Equals(Core.main.player.UserID.ToString()))
			{
				return; 
			}

			// Union appends the user only when the cache has no equal entry, so a repeated join
			// does not duplicate it; the visible list gets just this one user added.
			lastUserList = lastUserList.Union(new System.Collections.Generic.List<Moss<PQMossUserVO>.User> ( new Moss<PQMossUserVO>.User[] { user })).ToArray();
			usersList.UpdateList(new object[] {user});
		}

		private void OnUserLeave (Moss<PQMossUserVO>.User user)
		{
			if (!IsShown && usersList != null || user.id.Equals(Core.main.player.UserID.ToString()))
			{
				return; 
			}

			// A leave rebuilds the whole visible list from the filtered cache instead of removing
			// a single row.
			this.lastUserList = FilterUserList(this.lastUserList, user.id);

			usersList.DestroyCurrentList();
			usersList.CreateList(this.lastUserList);
		}

		/// <summary>
		/// Returns a new array without every entry whose id equals idToFilterOut; ids [a, b, a]
		/// filtered by a give [b], and empty input gives an empty array.
		/// </summary>
		private Moss<PQMossUserVO>.User[] FilterUserList(Moss<PQMossUserVO>.User[] input, string idToFilterOut)
		{
			System.Collections.Generic.List<Moss<PQMossUserVO>.User> keptUsers = new System.Collections.Generic.List<Moss<PQMossUserVO>.User>();
			foreach (Moss<PQMossUserVO>.User item in input)
			{
				if (item.id != idToFilterOut)
				{
					keptUsers.Add(item);
				}
			}
			return keptUsers.ToArray();
		}

		private void OnUsers (System.Collections.Generic.List<Moss<PQMossUserVO>.User> users)
		{
			if (!IsShown && usersList != null)
			{
				return;
			}

			// Scans from the end and removes only the first match it finds, the last occurrence of
			// the local player's id; the passed list is changed in place.
			for (int i = users.Count - 1; i >= 0; i--)
			{
				if (users[i].id.Equals(Core.main.player.UserID.ToString()))
				{
					users.RemoveAt(i);
					break;
				}
			}

			this.lastUserList = users.ToArray();

			usersList.DestroyCurrentList();
			usersList.CreateList(users.ToArray());
		}
		
		public override void OnGameRequest(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			// An invite that arrives while unavailable (searching, viewing a profile, or already
			// answering an invite) is rejected at once without a popup.
			if (!_moss.IsAvailable)
			{
				_moss.GameRequestRejected(user.id);
				return;
			}

			// Marking unavailable before the popup means any second invite during it is
			// auto-rejected.
			_moss.UpdateAvailability(false);

			_opponent = user;
			Core.notify.HideAll();
			string translation = string.Empty;
			// Maps the request type to a text key; an unlisted type leaves the key empty.
			switch (messageData.type)
			{
				case "duel":
					translation = "friendly_game";
					break;
				case "league":
					translation = "league_game";
					break;
				case "tour":
					translation = "tour_game";
					break;
			}
			_invitePopup = Core.notify.Show(NotifyType.Warning, MultiLangText.Translate("game_invite_title"), MultiLangText.Translate("game_invited_you", new string[]{user.data.clubName, MultiLangText.Translate(translation)})) as PopUpOkCancel;
			_invitePopup.OnOkEvent += OnRequestOk;
			_invitePopup.OnCancelEvent += OnRequestCancel;
		}

		public override void OnGameRequestRejected(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			Core.notify.HideAll();
			PopUpOk popup = Core.notify.Show(NotifyType.Info, MultiLangText.Translate("no_game"), MultiLangText.Translate("opponent_canceled")) as PopUpOk;
			popup.OnOkEvent += OnCancelledOk;
		}

		public override void OnGameRequestNoOne(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			Core.notify.HideAll();
			PopUpOk popup = Core.notify.Show(NotifyType.Info, MultiLangText.Translate("no_game"), MultiLangText.Translate("no_opponent_found")) as PopUpOk;
			popup.OnOkEvent += OnCancelledOk;
		}


		public override void OnGameRequestCancelled(MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			Core.notify.HideAll();
			PopUpOk popup = Core.notify.Show(NotifyType.Info, "", MultiLangText.Translate("game_invite_cancelled")) as PopUpOk;
			popup.OnOkEvent += OnCancelledOk;
		}

		public override void OnGameStart ()
		{
			_allButtons.off ();
		}

		public override void OnGameStart (string message, MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			_allButtons.off ();
		}

		public override void OnGameStarting (MossPQ.MessageModel messageData, Moss<PQMossUserVO>.User user)
		{
			// This flag makes OnCancelledWaitingOk ignore the waiting popup's cancel once a game
			// has been found; OnRequestCancel clears it again.
			_creatingGame = true;
			Core.notify.HideAll();
			Core.notify.Show(NotifyType.InfoNoButton, MultiLangText.Translate("game_found"), MultiLangText.Translate("game_found_text"));
		}

		private void OnCancelledOk (IPopup popup)
		{
			_moss.UpdateAvailability(true);
		}

		private void OnRequestCancel (IPopup popup)
		{
			_invitePopup = null;
			_creatingGame = false;
			_moss.UpdateAvailability(true);
			// Uses the _opponent stored by OnGameRequest.
			_moss.GameRequestRejected(_opponent.id);
		}

		private void OnRequestOk (IPopup popup)
		{
			_invitePopup = null;
			_moss.UpdateAvailability(false);
			_moss.GameRequestAccepted(_opponent.id);
		}

		private void OnCancelledWaitingOk (IPopup popup)
		{
			if (_creatingGame)
			{
				return;
			}
			_moss.UpdateAvailability(true);
			_moss.GameRequestCancelled();
		}

		//-----------------------------------------------------------------------
		// Buttons Handlers
		//-----------------------------------------------------------------------
		public void OnCloseClick ()
		{
			// Buttons are disabled and availability dropped before the Home scene loads.
			_allButtons.off();
			_moss.UpdateAvailability(false);

			SceneManager.LoadScene("Home");
		}
		
		public void OnLeagueGameButtonClick()
		{
			// Starts a league search, then shows a waiting popup whose button cancels the search
			// through OnCancelledWaitingOk.
			_moss.GameRequest();
			_moss.UpdateAvailability(false);

			Core.notify.HideAll();
			PopUpOk popup = Core.notify.Show(NotifyType.InfoCancel, MultiLangText.Translate("game_waiting"), MultiLangText.Translate("finding_players")) as PopUpOk;
			popup.OnOkEvent += OnCancelledWaitingOk;
		}
	}
}
