/*
 * Lists tournaments and lets the player swap between current and past ones, open details, create a
 * tournament or join one, using a password panel when it has one. Show subscribes to server
 * messages, the player's tournament events, list selection and the server clock; OnDisable removes
 * these subscriptions. Show fetches only when no list is cached, and OnDisable drops the cache, so
 * each reopen fetches again. A fetch sets _isCallingAPI and locks every button. The callback fills
 * the list, sets the column titles and unlocks the buttons. While a fetch is pending, SwapList
 * ignores clicks.
 */
using AldeTra.Interfaces;
using static AldeTra.MossPQ;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
	public class TournamentsScreen : ScreenViewBase, IScreenView {
		public Transform ListItem, PastListItem;
		public GenericList tournamentList;
		public Text Clock;

		[Header("HeaderTitles")]
		public Text Column1;
		public Text Column2, Column3, Column4;
		[Header("Buttons")]
		public Button SeeTournamentButton;
		public Button SeeButton, CreateButton;
		[Header("Panels")]
		public CreateTournamentPanel createPanel;
		public Aldetra.SeeTournamentPanel detailsPanel;
		public JoinTournamentPanel joinPanel;
		public TournamentLoginController tourLoginPanel;

		/// <summary>
		/// Set when a fetch starts and cleared only by a response with code 0. Any other code
		/// leaves it true and the buttons locked.
		/// </summary>
		bool _isCallingAPI;
		TournamentAPI _api;
		UserAPI _userApi;
		[SerializeField]
		TournamentVO[] list, pastTournaments;
		[SerializeField]
		double time;
		[SerializeField]
		bool _isActualTournaments;
		EnableAllButtons _allButtons;
		PlayerController _player;
		ServerTime _serverTime;
		TournamentVO _selectedTour;


		public override void Show() {
			base.Show();
			Core.main.moss.GetServerTime();
			Core.main.moss.GetUserCredits(Core.main.player.GetCredits_callback);

			// Subscriptions added here are undone in OnDisable.
			Core.main.moss.messageEvent += OnMossMessage;
			_player.OnTournamentCreated += GetTournaments;
			_player.OnTournamentLeft += GetTournaments;
			_player.OnTournamentJoin += GetTournaments;
			tournamentList.SelectedItemEvent += OnTournamentSelected;

			createPanel.Hide();
			detailsPanel.Hide();
			joinPanel.Hide();

			_serverTime.TimeSecondUpdate += OnTick;

			if (list == null || list.Length == 0) {
				GetTournaments ();
			}
		}

		protected override void Init() {
			// Show subscribes through _player and _serverTime, so these references are filled here
			// before base.Init.
			_api = Core.main.API.tournament;
            _player = Core.main.player;
            _serverTime = Core.main.ServerTime;
            _allButtons = GetComponent<EnableAllButtons>();
            _userApi = Core.main.API.user;

            base.Init();
		}

		void OnTick(string time) {
			Clock.text = time;
		}

		/// <summary>
		/// Selecting any row enables the See button; every reload disables it again.
		/// </summary>
		void OnTournamentSelected(ListItem item) {
			SeeButton.interactable = true;
		}

		private void OnMossMessage(string command, string message, Moss<PQMossUserVO>.User user) {
			// Only a disqualification packet matters on this screen, and it reloads the current
			// list.
			switch (command) {
				case Packets.TOUR_DISQUALIFIED:
					GetTournaments ();
					break;
			}
		}

		void OnTournamentList_callback(TournamentListResponseVO response) {
			if (response.code == 0) {
				// Current tournaments use the ListItem row prefab and past ones use PastListItem,
				// matching the column titles each callback sets.
				tournamentList.ListItem = ListItem;
				_isActualTournaments = true;
				// Times are converted to the local zone before the rows are built from them.
				response.UpdateTimeToCurrentZone ();
				list = response.data;
				SetTitles ("name", "start", "entrance", "total_prize");
				tournamentList.DestroyCurrentList ();
				tournamentList.CreateList (list);
				SeeTournamentButton.GetComponentInChildren<Text>(true).text = Core.locale ["see_past_tournaments"].ToUpper ();
				_allButtons.on();
				_isCallingAPI = false;
				SeeButton.interactable = false;

			} else {
			}
		}

		void OnPastList_callback(TournamentListResponseVO response) {
			if (response.code == 0) {
				tournamentList.ListItem = PastListItem;
				_isActualTournaments = false;
				response.UpdateTimeToCurrentZone ();
				pastTournaments = response.data;
				SetTitles ("name", "start", "prize", "winner");
				// The old rows are not destroyed here, because GetPastTournaments already
				// destroyed them before sending the request.
				tournamentList.CreateList (pastTournaments);
				SeeTournamentButton.GetComponentInChildren<Text>(true).text = Core.locale ["see_tournaments"].ToUpper ();
				_allButtons.on();
				_isCallingAPI = false;
				SeeButton.interactable = false;

			} else {
			}
		}

		void SetTitles(string column1, string column2, string column3, string column4) {
			// Each argument is a Core.locale key; its text is upper-cased for the header.
			Column1.text = Core.locale [column1].ToUpper ();
			Column2.text = Core.locale [column2].ToUpper ();
			Column3.text = Core.locale [column3].ToUpper ();
			Column4.text = Core.locale [column4].ToUpper ();
		}

		public void SwapList() {
			if (_isCallingAPI)
				return;
			if (_isActualTournaments) {
				GetPastTournaments ();
			} else {
				GetTournaments ();
			}
		}

		public void OpenTournamentsDetail() {
			detailsPanel.GetTournamentDetails (tournamentList.selectedItem as TournamentVO);
		}

		public void CloseTournamentsDetail() {
			detailsPanel.Hide ();
		}

		public void OpenCreatePanel() {
			createPanel.Show ();
		}

		public void CloseCreatePanel() {
			createPanel.Hide ();
		}

		public void OpenJoinPanel() {

			 // Stored so the password panel's OK handler can join the same tour even if the
			 // selection changes in between.
			 _selectedTour = tournamentList.selectedItem as TournamentVO;
			if (_selectedTour == null)
				return;
			// hasPass goes through Convert.ToBoolean. False opens the join details directly; true
			// opens the password panel first.
			if(!Convert.ToBoolean(_selectedTour.hasPass)){
				joinPanel.GetTournamentDetails (tournamentList.selectedItem as TournamentVO);
			}else{
				tourLoginPanel.gameObject.SetActive(true);	
			}
		}

		public void OnTourLoginPanelOkClick_handler(){
			// Sends the stored tour with the typed password, then closes the login panel.
			joinPanel.GetTournamentDetails (_selectedTour, tourLoginPanel.password.text);
			OnTourLoginPanelCancelClick_handler();
		}

		public void OnTourLoginPanelCancelClick_handler(){
			tourLoginPanel.Hide ();
		}

		public void CloseJoinPanel() {
			joinPanel.Hide ();
		}

		void GetTournaments() {
			// The parameterless overload always fetches, because it passes true.
			GetTournaments (true);
		}

		/// <summary>
		/// Resets the view, locks the buttons and asks for the list; its callback fills the view and
		/// unlocks them. The player's events reach it after a create, join or leave.
		/// </summary>
		void GetTournaments(bool success = true) {
			// A false success skips the fetch and leaves the view, buttons and flags as they are.
			if (success) {
				_isCallingAPI = true;
				_allButtons.off ();
				_isActualTournaments = true;
				SeeButton.interactable = false;
				tournamentList.DestroyCurrentList ();
				// The button is relabelled to offer past tournaments, since the current list is
				// the one being fetched.
				SeeTournamentButton.GetComponentInChildren<Text>(true).text = Core.locale ["see_past_tournaments"].ToUpper ();
				_api.GetTournamentList (OnTournamentList_callback);
			}
		}

		void GetPastTournaments() {
			_isCallingAPI = true;
			_allButtons.off();

			_isActualTournaments = false;
			tournamentList.DestroyCurrentList ();
			_api.GetPastTournaments (OnPastList_callback);
		}

		/// <summary>
		/// The cached lists are dropped so the next Show fetches again. If _player was never set,
		/// the method returns before removing the player, message and selection handlers.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			list = null;
			pastTournaments = null;
			createPanel.Hide ();
			detailsPanel.Hide ();
			joinPanel.Hide ();
			if (_serverTime)
				_serverTime.TimeSecondUpdate -= OnTick;
			if (!_player)
				return;
			_player.OnTournamentCreated -= GetTournaments;
			_player.OnTournamentLeft -= GetTournaments;
			_player.OnTournamentJoin -= GetTournaments;
			Core.main.moss.messageEvent -= OnMossMessage;
			tournamentList.SelectedItemEvent -= OnTournamentSelected;
		}

		/// <summary>
		/// Removing a handler that is not subscribed has no effect on a C# event, so this is
		/// harmless after OnDisable has already removed it.
		/// </summary>
		void OnDestroy() {
			tournamentList.SelectedItemEvent -= OnTournamentSelected;
		}

	}
}
