/*
 * Popup showing another user's profile, with friend toggling and a duel challenge. Show must run
 * first: it initializes the API references and button listeners once, resets the texts to "-" and
 * hides the goalkeeper view. Load then requests the user record and the head-to-head stats, and
 * each callback returns early if the popup was hidden meanwhile. The user callback copies the
 * record into _player and fills the view, which finally asks _moss for the user's account so the
 * challenge button is enabled only when that user is online.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


namespace AldeTra {
public class PlayerProfilePopup : PopUpOk {

	public Button addFriendButton;
	public Button removeFriendButton;
	public Button challengeButton;
	public Text keeperText;
	public Text coachText;
	public Text rankingText;
	public Text bestPosText;
	public Text cupsWonText;
	public Text statsText;
	public Text lastGamesText;
	public Text bioText;
	public Image flag;
	public Image logo;
	public GKAction gkeeper;
	public StarsView stars;
	/// <summary>
	/// Set by Load; gates both the challenge click and the challenge button's interactable state.
	/// </summary>
	public bool inviteEnabled = false;

	private bool _initialized = false;
	private UserAPI _userApi;
	private FriendsAPI _friendsApi;
	[SerializeField]
	private PlayerVO _player;
	[SerializeField]
	private VersusStatsVO _versusStats;
	/// <summary>
	/// -1 while no profile is loaded; Hide puts it back to this value.
	/// </summary>
	public int idUser = -1;
	private MossPQ _moss;

	/// <summary>
	/// Marks the local player unavailable, sends a duel request to idUser in the viewed player's
	/// division, and shows a waiting notice whose OK restores availability and cancels the request;
	/// the profile itself hides.
	/// </summary>
	private void OnChallengeClicked() {
		if(!inviteEnabled) return;
		challengeButton.interactable = false;
		_moss.UpdateAvailability(false, null, false);
		_moss.GameRequest(idUser.ToString(), "duel", _player.id_division.ToString());
		var notify = Core.notify.Show(NotifyType.InfoCancel, MultiLangText.Translate("game_waiting"), MultiLangText.Translate("waiting_for_opponent"), false) as PopUpOk;
		notify.OnOkEvent += delegate(IPopup obj) {
			_moss.UpdateAvailability(true, null, false);
			_moss.GameRequestCancelled();
		};
		Hide();
	}

	private void OnRemoveFriendClicked() {
		// Both buttons are disabled while the request runs; UpdateFriendButtons re-enables them
		// after a successful response.
		addFriendButton.interactable = removeFriendButton.interactable = false;
		_friendsApi.RemoveFriend(_player.id_user, OnRemoveFriendCallback);
	}

	private void OnRemoveFriendCallback(GenericResponseVO response) {
		// Drops the response if the popup was closed while the request was pending.
		if(!IsShown) return;
		if(response.sucess) {
			_player.isfriend = 0;
			UpdateFriendButtons();
		}
	}

	private void OnAddFriendClicked() {
		addFriendButton.interactable = removeFriendButton.interactable = false;
		_friendsApi.AddFriend(idUser, OnAddFriendCallback);
	}

	private void OnAddFriendCallback(GenericResponseVO response) {
		if(!IsShown) return;
		if(response.sucess) {
			_player.isfriend = 1;
			UpdateFriendButtons();
		}
	}

	private void OnAddFriend(APIResponseModel response) {
		if(!IsShown) return;
		if(response.code == APIResponseCode.Success) {
			_player.isfriend = 1;
			UpdateFriendButtons();
		}
	}

	private void OnRemoveFriend(APIResponseModel response) {
		if(!IsShown) return;
		if(response.code == APIResponseCode.Success) {
			_player.isfriend = 0;
			UpdateFriendButtons();
		}
	}

	/// <summary>
	/// Forgets the shown user before the base Hide deactivates or destroys the popup.
	/// </summary>
	override public void Hide() {
		idUser = -1;
		base.Hide();
	}

	/// <summary>
	/// Requests go out only for positive ids; _userApi is assigned in Init, which Show runs, so
	/// Show must come before Load.
	/// </summary>
	public void Load(int id, bool invite) {
		idUser = id;
        this.inviteEnabled = invite;

		if(idUser > 0) {
			_userApi.GetUserByID(idUser, OnGetUser_callback);
			_userApi.GetPlayerVs(idUser.ToString(), OnGetStatsUser_callback);
		}
	}

	/// <summary>
	/// Clear runs after the base Show so every text reads "-" until the callbacks fill it.
	/// </summary>
	override public void Show(string message = "") {
		if(!_initialized) Init();
		base.Show(message);
		Clear();
		gkeeper.gameObject.SetActive(false);
	}

	private void OnGetStatsUser_callback(UserVsResponseVO response) {
		if(!IsShown) return;
		if(response.code == 0) {
			// Wins and losses are computed before storing, since LoadGameResults reads them.
			response.data.CalculateWinsLosses();
			_versusStats = response.data;
			LoadGameResults();
		}
	}

	private void Clear() {
		var text = "-";
		bioText.text = cupsWonText.text = bestPosText.text = rankingText.text = coachText.text = messageHolder.text = lastGamesText.text = statsText.text = text;
		logo.sprite = null;
		flag.sprite = null;
	}

	private void LoadGameResults() {
		var str = string.Empty;
		int localUserId = Core.main.player.UserID;
		// One word per game: "char_wins" when the winner is not the local user, "char_lost"
		// otherwise.
		for (int i = 0; i < _versusStats.games.Length; i++) {
			str += _versusStats.games[i].winner != localUserId ? MultiLangText.Translate("char_wins") + " " : MultiLangText.Translate("char_lost") + " ";
		}
		// Guards against dividing by zero; e.g. 3 wins and 1 loss give 3/4*100 = "75.0", and no
		// games give "0".
		var percent = _versusStats.wins+_versusStats.losts == 0 ? "0" : string.Format("{0:0.0}", (((float)_versusStats.wins/(_versusStats.wins+_versusStats.losts))*100));
		string stats = string.Format("{0} {1} | {2} {3} ({4}%)", _versusStats.wins, MultiLangText.Translate("char_wins"), _versusStats.losts, MultiLangText.Translate("char_lost"), percent);
		statsText.text = stats;
		lastGamesText.text = str;
	}

	private void OnGetUser_callback(GetUserResponseVO response) {
        if (!IsShown) return;
		// Code 0 means success; any other code closes the popup.
		if(response.code == 0) {
			LoginResponseVO userVo = response.data;
			_player.id_user = userVo.id;
			_player.name = userVo.name;
			_player.username = userVo.username;
			_player.stadium_capacity = userVo.stadium_capacity;
			_player.club_name = userVo.club_name;
			_player.biography = userVo.biography;
			_player.nsocios = userVo.nsocios;
			_player.new_season_info = userVo.new_season_info;
			_player.points = userVo.points;
			_player.ranking = userVo.ranking;
			_player.isfriend = userVo.isfriend;
			_player.best_ranking = userVo.best_ranking;
			_player.tournaments_won = userVo.tournaments_won;
			_player.id_keeper = userVo.id_keeper;
			_player.id_stadium = userVo.id_stadium;
			_player.id_country = userVo.id_country;
			_player.id_logo = userVo.id_logo;
			_player.id_division = userVo.id_division;
			_player.addons = userVo.addons;
			_player.equipment = userVo.equipment;
			LoadData();
		} else {
			Hide();
		}
	}

	/// <summary>
	/// isfriend 0 shows only the add button and 1 only the remove button; any other value hides
	/// both.
	/// </summary>
	private void UpdateFriendButtons() {
		addFriendButton.gameObject.SetActive(_player.isfriend == 0);
		removeFriendButton.gameObject.SetActive(_player.isfriend == 1);
		addFriendButton.interactable = removeFriendButton.interactable = true;
	}

	private void LoadData() {
        UpdateFriendButtons();
        messageHolder.text = _player.club_name;
		coachText.text = _player.name;
		string rankDiv = String.Format("{0} | {1} {2}", _player.ranking, MultiLangText.Translate("division"), _player.id_division);
		rankingText.text = rankDiv;
		// Best rankings above 100 are shown as "+100".
		bestPosText.text = _player.best_ranking > 100 ? "+100" : _player.best_ranking.ToString();
		cupsWonText.text = _player.tournaments_won.ToString();
		bioText.text = _player.biography;
		logo.sprite = Core.main.gameData.GetLogoById(_player.id_logo);
		logo.SetNativeSize();
        flag.sprite = Core.main.gameData.GetFlagById(_player.id_country);
		flag.SetNativeSize();
		// When the addons hide the goalkeeper its name shows as "???" and the stars drop to zero.
		bool hide = AddonsGameHelper.HideGoalkeeper(_player.addons);
		var keeper = Core.main.gameData.GetKeeperById(_player.id_keeper);
		keeperText.text = hide ? "???" : keeper.name;
		// Equipment id defaults to 1 when the player has none; otherwise the first entry's id is
		// used.
		int eqId = 1;

        // A club without a goalkeeper has a keeper with no level: no stars.
        stars.SetData(hide || keeper.level == null ? 0 : keeper.level.id);

		if(_player.equipment != null && _player.equipment.Length > 0) {
			var eq = _player.equipment[0];
			eqId = eq.id;
		}
		gkeeper.gameObject.SetActive(true);
		// id_type is passed one lower, e.g. 1 becomes 0.
		gkeeper.updateGK(keeper.id_type-1, keeper.id, eqId, hide);
		gkeeper.standBy();
		// The online lookup comes last; OnMossGetUser then sets the challenge button.
		_moss.GetUser(_player.id_user.ToString(), _player.id_division.ToString(), OnMossGetUser);
	}

	private void OnMossGetUser(object[] data) {
		// Reads only the first element, as the user's account; challenge needs invites enabled and
		// the account online.
		var account = data[0] as Moss<PQMossUserVO>.User;
		challengeButton.interactable = inviteEnabled && account.online;
	}

	/// <summary>
	/// Runs once, from Show; adding the listeners again would make each click fire twice.
	/// </summary>
	private void Init() {
		_initialized = true;
		_userApi = Core.main.API.user;
		_friendsApi = Core.main.API.friends;
		_moss = Core.main.moss;
		addFriendButton.onClick.AddListener(OnAddFriendClicked);
		removeFriendButton.onClick.AddListener(OnRemoveFriendClicked);
		challengeButton.onClick.AddListener(OnChallengeClicked);
	}
}
}
