/*
 * Player profile fields as delivered in JSON, and the base of PlayerModel. Most fields are plain
 * copies, but some are filled in by PlayerModel afterwards.
 */
using UnityEngine;
using System;

namespace AldeTra
{
  [Serializable()]
  public class PlayerVO
  {
    public int id_user;
    public string name;
    public string email;
    public string facebook;
    public string facebookToken;
    public string username;

    public int id_country;
    /// <summary>
    /// Filled from id_country by PlayerModel.UpdateDataById, not from the id alone.
    /// </summary>
    public CountryData country;
    public string biography;
    public int credits;
    public string club_name;
    public int id_logo;

    public int id_keeper;
    public int keeper_price;

    public int state;
    public int id_stadium;

    public int nsocios;
    public int guest_user;

    public int best_ranking;
    public int tournaments_won;
    public int stadium_capacity;
    public int nlogins;

    public int created;
    public int last_login;
    public int id_division;
    public int division_name;

    public int points;
    public int games_played;
    public int games_wins;
    public int games_losses;

    public int isfriend;
    public int ranking;
    public double time;
    public int new_season_info;
    /// <summary>
    /// Capacity still needed for the next stadium level, computed by
    /// PlayerModel.CalculateNextLevelStadium.
    /// </summary>
    public int missing;
    public int id_sponsor;
    /// <summary>
    /// Filled from id_sponsor by PlayerModel.UpdateDataById.
    /// </summary>
    public SponsorVO sponsor;
    /// <summary>
    /// Owned addons, shoes and equipment; each entry also carries id_user.
    /// </summary>
    public AddonResponseModel[] addons;
    public ShoeResponseModel[] shoes;
    public EquipResponseModel[] equipment;

    /// <summary>
    /// password and plainPassword are separate fields, and PlayerModel saves only password.
    /// </summary>
    public string password;
    public string plainPassword;
    public float trainEfficiency;

  }
}
