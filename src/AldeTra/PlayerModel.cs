/*
 * Logged-in player state built on PlayerVO. Server JSON is overlaid with SetData, then ids are
 * turned into country, sponsor and keeper objects through the shared game data. Login credentials
 * are kept in PlayerPrefs under "PlayerData": Init reads them, and SaveStoreableData and
 * ResetStoreableData write them.
 */
using UnityEngine;
using System;

namespace AldeTra
{
  [Serializable]
  public class PlayerModel : PlayerVO
  {
    public bool isLoggedIn;
    public bool addonsLoaded = false;
    [SerializeField]
    public UserStatsVO userStats = new UserStatsVO();
    public KeeperModel keeper;
    public ProductVO[] productsData;
    [Header("Misc")]
    public PlayerStorableModel playerSavedData;
    [Header("events")]
    public Action UserUpdatedEvent;
    public Action UserLoggedInEvent;
    public Action UserLoggedOutEvent;
    public Action UserLoginFailed;

    /// <summary>
    /// When nothing was saved, playerSavedData keeps whatever it held.
    /// </summary>
    public void Init()
    {
      string savedData = PlayerPrefs.GetString("PlayerData", string.Empty);
      if (savedData != string.Empty)
      {
        playerSavedData = JsonUtility.FromJson<PlayerStorableModel>(savedData);
      }
    }

    /// <summary>
    /// Needs id_country, id_sponsor, id_stadium and stadium_capacity already set, for example by
    /// SetData.
    /// </summary>
    public void UpdateDataById()
    {
      this.country = Core.main.gameData.GetCountryById(id_country);
      this.sponsor = Core.main.gameData.GetSponsorById(id_sponsor);
      CalculateNextLevelStadium();
    }
    /// <summary>
    /// Sets keeper from the given id without changing id_keeper.
    /// </summary>
    public void UpdateKeeperById(int value)
    {
      keeper = Core.main.gameData.GetKeeperById(value);
    }

    public void UpdateKeeperById()
    {
      keeper = Core.main.gameData.GetKeeperById(id_keeper);
    }

    /// <summary>
    /// Gap to the next stadium level: a next minimum of 5000 with capacity 3200 gives missing =
    /// 1800.
    /// </summary>
    public void CalculateNextLevelStadium()
    {
      this.missing = Core.main.gameData.GetNextMinStadiumCapacity(id_stadium) - stadium_capacity;
    }

    /// <summary>
    /// Only fields named in the JSON change, so derived values such as missing stay stale until
    /// recomputed.
    /// </summary>
    public void SetData(String json)
    {
      JsonUtility.FromJsonOverwrite(json, this);
    }

    public void UpdateCredits(int credits)
    {
      this.credits = credits;
    }

    /// <summary>
    /// Copies five credential fields, storing facebook as facebookID, and flushes PlayerPrefs to
    /// disk.
    /// </summary>
    public void SaveStoreableData()
    {
      PlayerStorableModel model = new PlayerStorableModel();
      model.email = this.email;
      model.facebookID = this.facebook;
      model.facebookToken = this.facebookToken;
      model.password = this.password;
      model.username = this.username;

      PlayerPrefs.SetString("PlayerData", JsonUtility.ToJson(model));
      playerSavedData = model;
      PlayerPrefs.Save();
    }

    public void ResetStoreableData()
    {
      // username is kept, so the saved record still names the last user.
      facebook = facebookToken = password = email = string.Empty;
      SaveStoreableData();
    }

    /// <summary>
    /// -1 marks no user; all other fields keep their values.
    /// </summary>
    public void Reset()
    {
      isLoggedIn = false;
      id_user = -1;
    }
  }
}
