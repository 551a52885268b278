/*
 * Wraps a PlayerModel, exposing its fields as properties and applying server responses to it
 * through callback methods, which then fire Action events for listeners. SetModel must run once
 * before any property or callback is used, because it binds _model (calling its Init) and _api.
 * Login and profile callbacks merge JSON into this controller with JsonUtility.FromJsonOverwrite,
 * then recompute derived data with UpdateDataById and UpdateKeeperById. For non-guest users they
 * also persist storable data. All events are raised through SafeInvoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
    public class PlayerController : MonoBehaviour
    {
		/// <summary>
		/// Set once by SetModel so that the model and API reference are bound only a single time.
		/// </summary>
		private bool _isInitialized;
		
		[SerializeField] private PlayerModel _model;
		private ApiController _api;
		
		[Header("Event")]
		public System.Action OnUserLoggedIn;
		public System.Action OnUserLoggedOut;
		public System.Action<string> OnUserLoginFailed;
		public System.Action<bool> OnUserDataUpdated;
		public System.Action OnTournamentCreated;
		public System.Action<bool> OnTournamentLeft;
		public System.Action<bool> OnTournamentJoin;
		public System.Action OnUserStats;
		public System.Action<string> OnApiError;
		public System.Action<bool> OnResetPassword;

		/// <summary>
		/// Reads equipment[0], so it needs a non-empty equipment array.
		/// </summary>
		public void PrintEquipmentData()
		{
			Log.doLog("User: " + _model.equipment[0].id_user + " Equipment: " + _model.equipment[0].id);
		}

		public void SetModel(PlayerModel model)
		{
			// Later calls return here, so any model passed after the first is ignored.
			if(_isInitialized) return;

			_model = model;
			_model.Init();
			_api = Core.main.API;

			_isInitialized = true;
		}
		
		/// <summary>
		/// OnUserLoggedIn is not cleared here, so its subscribers survive this call.
		/// </summary>
		public void ClearListeners()
		{
			OnUserLoggedOut = null;
			OnUserLoginFailed = null;
			OnUserDataUpdated = null;
			OnTournamentCreated = null;
			OnTournamentLeft = null;
			OnTournamentJoin = null;
			OnUserStats = null;
			OnApiError = null;
			OnResetPassword = null;
		}

		
		public bool IsLoggedIn { get { return _model.isLoggedIn; } }
		public string Username { get { return _model.username; } }
		public string Name { get { return _model.name; } }
		public AddonResponseModel[] Addons { get {return _model.addons;} }

		/// <summary>
		/// True only when some addon of the RABID_DOG type has quantity above zero; a null or empty
		/// addon array gives false.
		/// </summary>
		public bool HasRabidDog
		{
			get
			{
				if(_model.addons == null || _model.addons.Length == 0) return false;
				
				for (int i = 0; i < _model.addons.Length; i++) 
				{
					if(_model.addons[i].id_addon_type == (int)AddonType.RABID_DOG && _model.addons[i].quantity > 0) return true;
				}
				
				return false;
			}
		}

		/// <summary>
		/// Same scan as HasRabidDog, for the JOKER addon type.
		/// </summary>
		public bool HasJoker
		{
			get
			{
				if(_model.addons == null || _model.addons.Length == 0) return false;
				
				for (int i = 0; i < _model.addons.Length; i++) 
				{
					if(_model.addons[i].id_addon_type == (int)AddonType.JOKER && _model.addons[i].quantity > 0) return true;
				}
				
				return false;
			}
		}

		/// <summary>
		/// Same scan as HasRabidDog, for the BLACKOUT addon type.
		/// </summary>
		public bool HasBlackout
		{
			get
			{
				if(_model.addons == null || _model.addons.Length == 0) return false;
				
				for (int i = 0; i < _model.addons.Length; i++) 
				{
					if(_model.addons[i].id_addon_type == (int)AddonType.BLACKOUT && _model.addons[i].quantity > 0) return true;
				}
				
				return false;
			}
		}

		/// <summary>
		/// Same scan as HasRabidDog, for the VUVUZELA addon type.
		/// </summary>
		public bool HasVuvuzela
		{
			get
			{
				if(_model.addons == null || _model.addons.Length == 0) return false;
				
				for (int i = 0; i < _model.addons.Length; i++) 
				{
					if(_model.addons[i].id_addon_type == (int)AddonType.VUVUZELA && _model.addons[i].quantity > 0) return true;
				}
				
				return false;
			}
		}

		public int Division { get { return _model.id_division; } }
		public string ClubName { get { return _model.club_name; } }
		public int LogoId { get { return _model.id_logo; } }
		public int Points { get { return _model.points; } }
		public int KeeperId { get { return _model.id_keeper; } }
		public KeeperModel Keeper { get { return _model.keeper; } }
		public string UserBio { get { return _model.biography; } }
		public string Email { get { return _model.email; } }
		/// <summary>
		/// Dereferences _model.country, so the country object must already be set on the model.
		/// </summary>
		public int CountryId { get { return _model.country.id; } }
		public string Password { get { return _model.password; } }
		public int Credits { get { return _model.credits; } }
		public int Associates { get { return _model.nsocios; } }
		public int StadiumCapacity { get { return _model.stadium_capacity; } }
		public int StadiumLevel { get { return _model.id_stadium; } }
		public int CapacityUpgradeMissing { get { return _model.missing; } }
		public float TrainEfficiency { get { return _model.trainEfficiency; } set { _model.trainEfficiency = value; } }
		
		/// <summary>
		/// new_season_info is stored as an int flag. Only 1 reads as true, and setting writes 1 or
		/// 0.
		/// </summary>
		public bool NewSeasonInfo 
		{ 
			get { return _model.new_season_info == 1; } 
			set { _model.new_season_info = value ? 1:0; }
		}

		
		/// <summary>
		/// Builds a new StadiumVO on every read. Both capacity and assistance are filled from
		/// stadium_capacity.
		/// </summary>
		public StadiumVO Stadium { get { return new StadiumVO() { id = _model.id_stadium, 
																	capacity = _model.stadium_capacity,
																	sponsor = _model.id_sponsor,
																	assistance = _model.stadium_capacity }; } }
		public SponsorVO Sponsor { get { return _model.sponsor; }}
		public UserStatsVO UserStats { get { return _model.userStats; }}
		public ShoeResponseModel[] Shoes { get { return _model.shoes; }}
		/// <summary>
		/// Returns the first shoe whose quantity is above zero, or null when the array is null,
		/// empty or has no such shoe.
		/// </summary>
		public ShoeResponseModel ActiveShoe
		{
			get
			{
				if(_model.shoes == null || _model.shoes.Length == 0) return null;
				
				for (int i = 0; i < _model.shoes.Length; i++) 
				{
					if(_model.shoes[i].quantity > 0) return _model.shoes[i];
				}
				
				return null;
			}
		}
		
		public EquipResponseModel[] Equipments { get { return _model.equipment; }}
		public ProductVO[] Products { get { return _model.productsData; }}
		public double Time { get { return _model.time; }}
		/// <summary>
		/// The spaces in the custom numeric format act as literal separators between three-digit
		/// groups. The localized "cr" text is appended inside the format string itself.
		/// </summary>
		public string CreditsText { get { return _model.credits.ToString("# ### ### ### ### " + Core.locale["cr"]); }}
		/// <summary>
		/// True whenever a Facebook id string is present on the model.
		/// </summary>
		public bool IsFacebook { get { return !String.IsNullOrEmpty(_model.facebook); }}
		public int UserID { get { return _model.id_user; } }
		public PlayerStorableModel SavedData { get { return _model.playerSavedData; } }
		public bool ShowTutorial { get; set; }

		
		/// <summary>
		/// Codes other than Error and Success fall through the switch and change nothing.
		/// </summary>
		public void Login_callback(APIResponseModel response)
		{
			Log.doLogError("login: " + response.raw);

			switch (response.code)
			{
				case APIResponseCode.Error:
					Log.doLog(response.raw);
					_model.isLoggedIn = false;
					OnUserLoginFailed.SafeInvoke(response.msg);
					break;

				case APIResponseCode.Success:
				{
					// On success, the "_model" name in the raw response is passed through
					// ChangeValueName before the JSON is merged into this controller's serialized
					// fields.
					response.ChangeValueName("_model", string.Empty);
					JsonUtility.FromJsonOverwrite(response.raw, this);
					_model.UpdateDataById();
					_model.UpdateKeeperById();
					_model.isLoggedIn = true;
					// Training efficiency restarts at zero on every successful login.
					TrainEfficiency = 0;

					// The tutorial is shown only while the login count is below 2, so for counts 0
					// and 1.
					ShowTutorial = _model.nlogins < 2;

					OnUserLoggedIn.SafeInvoke();
					// Login here also requests the user's addons from the addon API; OnLogin does
					// not, since it takes addons from its response.
					_api.addon.GetUserAddons();

					// Guest users, where guest_user is nonzero, never have their storable data
					// saved.
					if (_model.guest_user == 0)
						_model.SaveStoreableData();
					break;
				}
			}
		}
		
		public void GetCredits_callback(GetCreditsResponseVO response)
		{
			_model.UpdateCredits(response.data.credits);
		}
		
		
		/// <summary>
		/// Copies a LoginResponseVO onto the model field by field instead of merging JSON. The
		/// password is taken from the moss hash, not from the response. Empty Facebook id and token
		/// are refilled from saved data, and any exception during that lookup is swallowed, leaving
		/// them empty. OnUserDataUpdated(true) fires before OnUserLoggedIn.
		/// </summary>
		public void OnLogin(LoginResponseVO response)
		{
			_model.id_user = response.id;
			_model.username = response.username;
			_model.name = response.name;
			_model.club_name = response.club_name;
			_model.email = response.email;
			
			_model.credits = response.credits;
			_model.nlogins = response.nlogins;
			_model.id_country = response.id_country;
			
			_model.state = response.state;
			_model.guest_user = response.guest_user;
			_model.biography = response.biography;
			
			_model.keeper_price = response.keeper_price;
			_model.id_keeper = response.id_keeper;
			_model.id_division = response.id_division;
			_model.points = response.points;
			
			_model.id_logo = response.id_logo;
			_model.nsocios = response.nsocios;
			_model.id_sponsor = response.id_sponsor;
			_model.new_season_info = response.new_season_info;
			_model.ranking = response.ranking;
			
			_model.id_stadium = response.id_stadium;
			_model.stadium_capacity = response.stadium_capacity;
			
			_model.addons = response.addons;
			_model.shoes = response.shoes;
			_model.equipment = response.equipment;
			
			_model.password = Core.main.moss.passHash;

			if (_model.facebook == null || _model.facebook == string.Empty)
			{
				try
				{
					_model.facebook = Core.main.player.SavedData.facebookID;	
				}
				catch(Exception){}
			}

			if(_model.facebookToken == null || _model.facebookToken == string.Empty)
			{
				try
				{
					_model.facebookToken = Core.main.player.SavedData.facebookToken;
				}
				catch(Exception){}
			}

			_model.UpdateDataById();
			_model.UpdateDataById();
			_model.UpdateKeeperById();
			
			_model.isLoggedIn = true;
			TrainEfficiency = 0;

			ShowTutorial = _model.nlogins < 2;

			OnUserDataUpdated.SafeInvoke(true);
			OnUserLoggedIn.SafeInvoke();

			if(_model.guest_user == 0)
				_model.SaveStoreableData();
		}

		/// <summary>
		/// Parses the id of the first equipment's game-data entry. It returns 1 when there is no
		/// equipment, the lookup yields null or the id is not an integer. For example, "3" gives 3
		/// and "abc" gives 1.
		/// </summary>
		public int GetEquipmentId()
		{
			var equipment = GetEquipment();

			if (equipment != null)
			{
				int id;
				if (int.TryParse(equipment.id, out id))
				{
					return id;
				}
			}

			return 1;
		}

		/// <summary>
		/// Only the first equipment entry is looked up; any later entries are ignored.
		/// </summary>
		private AddonModel GetEquipment()
		{
			if (Equipments != null && Equipments.Length > 0)
			{
				return Core.main.gameData.GetEquipmentById(Equipments[0].id);	
			}

			return null;
		}

		/// <summary>
		/// A failed response changes nothing and raises no event.
		/// </summary>
		public void UpdateKeeperCallback(KeeperUpdateResponseVO response)
		{
			if(response.sucess)
			{
				JsonUtility.FromJsonOverwrite(response.rawData, this);
				
				_model.UpdateKeeperById(response.data.id_keeper);
				
				OnUserDataUpdated.SafeInvoke(true);
			}
		}

		/// <summary>
		/// This raw-string overload merges the JSON straight into this controller, without the
		/// "_model" rename used on login.
		/// </summary>
		public void GetUserAddons_callback(string value)
		{
			JsonUtility.FromJsonOverwrite(value, this);
			OnUserDataUpdated.SafeInvoke(true);
		}

		/// <summary>
		/// Code 0 replaces the addon, shoe and equipment arrays together; any other code only
		/// signals false.
		/// </summary>
		public void GetUserAddons_callback(UserGetAddonsResponseVO response)
		{
			if (response.code == 0)
			{
				_model.addons = response.data.addons;
				_model.shoes = response.data.shoes;
				_model.equipment = response.data.equipment;

				OnUserDataUpdated.SafeInvoke(true);
			}
			else
			{
				OnUserDataUpdated.SafeInvoke(false);
			}
		}
				
		public void UpdateSponsor_callback(GenericResponseVO response)
		{
			if(response.code == 0)
			{
				// If response.data is not an integer, TryParse writes 0 into id_sponsor.
				int.TryParse(response.data, out _model.id_sponsor);
				
				_model.UpdateDataById();
				
				OnUserDataUpdated.SafeInvoke(true);
			}
		}
		
		
		/// <summary>
		/// Applies profile edits locally. Only an exact empty password leaves the stored hash
		/// untouched; any other value is replaced by its MD5 hash. Passing success false skips all
		/// changes and only signals false.
		/// </summary>
		public void UpdatePlayerProfile(string name, string email, string club_name, int id_country, int id_logo, string biography, string password, bool success = true)
		{
			if(success)
			{
				_model.name = name;
				_model.email = email;
				_model.club_name = club_name;
				_model.id_country = id_country;
				_model.biography = biography;
				_model.id_logo = id_logo;

				if(password != string.Empty)
					_model.password = SecurityUtil.CalculateMD5Hash(password);

				_model.UpdateDataById();
				
				OnUserDataUpdated.SafeInvoke(true);
				if(_model.guest_user == 0)
					_model.SaveStoreableData();
			}
			else
			{
				OnUserDataUpdated.SafeInvoke(false);
			}
		}

		/// <summary>
		/// Same merge as a successful login, but without keeper refresh, login state or tutorial
		/// changes.
		/// </summary>
		public void UpdateProfile_callback(APIResponseModel response)
		{
			switch (response.code)
			{
				case APIResponseCode.Error:
					Log.doLog(response.code +":\n"+ response.raw);
					OnUserDataUpdated.SafeInvoke(false);
					break;

				case APIResponseCode.Success:
				{
					response.ChangeValueName("_model", string.Empty);
					JsonUtility.FromJsonOverwrite(response.raw, this);
					_model.UpdateDataById();

					OnUserDataUpdated.SafeInvoke(true);

					if (_model.guest_user == 0)
						_model.SaveStoreableData();
					break;
				}
			}
		}


		public void ResetPassword_callback(GenericResponseVO response)
		{
			if(response.sucess == false)
			{
				// Code -1 is ignored without any notice or event.
				if (response.code == -1) return;

				// Only failures with the lowest bit set show "email_not_found" and signal false.
				// For example, code 3 does this, while code 2 raises nothing.
				if(( response.code & 1 ) != 0) 
				{
					Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["email_not_found"]);
					OnResetPassword.SafeInvoke(false);
				}
			}
			else
			{
				Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["request_sent"]);
				OnResetPassword.SafeInvoke(true);
			}
		}


		/// <summary>
		/// Code 0 is success and credits are refreshed. Each error flag is then tested on its own,
		/// so a code carrying several flags shows several notices and fires OnTournamentJoin(false)
		/// more than once. Failures report through OnTournamentJoin, not OnTournamentCreated.
		/// </summary>
		public void CreateTournament_Callback(TournamentAddPlayerResponseVO response)
		{
			if(response.code == 0)
			{
				_model.UpdateCredits(response.data.credits);
				OnUserDataUpdated.SafeInvoke(true);
				OnTournamentCreated.SafeInvoke();
				
				Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["tournament_created"]);
			}

			if(response.code == -1) return;
			
			if((response.code & MossErrors.ERR_TOUR_NOT_ENOUGH_CREDITS) != 0 ) 
			{
				Log.doLog("ERR_TOUR_NOT_ENOUGH_CREDITS");
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("error_generic"));
				OnTournamentJoin.SafeInvoke(false);
			}
			
			if((response.code & MossErrors.ERR_TOUR_ADD_PLAYER) != 0)
			{
				Log.doLog("ERR_TOUR_ADD_PLAYER");
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("error_generic"));
				OnTournamentJoin.SafeInvoke(false);
			}
			
			if((response.code & MossErrors.ERR_TOUR_CREATE) != 0)
			{
				Log.doLog("ERR_TOUR_CREATE");
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("error_generic"));
				OnTournamentJoin.SafeInvoke(false);
			}
		}
		
		/// <summary>
		/// Any nonzero code counts as failure and shows the "could not leave" notice.
		/// </summary>
		public void LeaveTournament_callback(TournamentAddPlayerResponseVO response)
		{
			if(response.code == 0)
			{
				_model.UpdateCredits(response.data.credits);
				OnUserDataUpdated.SafeInvoke(true);
				OnTournamentLeft.SafeInvoke(true);
			}
			else
			{
				Core.notify.Show(NotifyType.Info, string.Empty, Core.locale["could_not_leave_tournament"]);
				OnTournamentLeft.SafeInvoke(false);
			}
		}
		
		/// <summary>
		/// Any nonzero code counts as failure and shows the generic error.
		/// </summary>
		public void JoinTournament_callback(TournamentAddPlayerResponseVO response)
		{
			if(response.code == 0)
			{
				_model.UpdateCredits(response.data.credits);
				OnUserDataUpdated.SafeInvoke(true);
				OnTournamentJoin.SafeInvoke(true);
			}
			else
			{
				Core.notify.Show(NotifyType.Info, MultiLangText.Translate("error"), MultiLangText.Translate("error_generic"));
				OnTournamentJoin.SafeInvoke(false);
			}
		}
		
		public void StatsReceived_callback(UserStatsResponseVO response)
		{
			if(response.code == 0)
			{
				_model.userStats = response.data;
				// Marks the stats as loaded; ReloadStatsData clears this flag again.
				_model.userStats.IsDataLoaded = true;
				OnUserStats.SafeInvoke();
			}
		}
        
		public void StadiumUpdateCallback(StadiumUpdateResponseVO response)
		{
			if(response.sucess)
			{
				// The response data is turned back into JSON and handed to the model's SetData,
				// then derived data is recomputed.
				_model.SetData(JsonUtility.ToJson(response.data));
				_model.UpdateDataById();
				
				OnUserDataUpdated.SafeInvoke(true);
			}
		}

		public void SaveFacebookID(string id)
		{
			_model.facebook = id;
		}

		public void SaveFacebookToken(string token)
		{
			_model.facebookToken = token;
		}

		public string FacebookID()
		{
			return _model.facebook;
		}

		public string FacebookToken()
		{
			return _model.facebookToken;
		}

		/// <summary>
		/// Sets credits locally without any server call and announces a successful update.
		/// </summary>
		public void UpdateLocalCredits(int credits)
		{
			_model.credits = credits;
			OnUserDataUpdated.SafeInvoke(true);
		}

		public void ReloadStatsData()
		{
			_model.userStats.IsDataLoaded = false;
		}

		public void SaveStoreableData()
		{
			_model.SaveStoreableData();
		}
	}
}
