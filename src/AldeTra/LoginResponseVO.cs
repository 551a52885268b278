/*
 * Account data returned on login: profile, club, division, ranking and credit fields, plus arrays
 * of owned addons, equipment and shoes.
 */
using System;
using UnityEngine;
namespace AldeTra{
	[Serializable]
	public class LoginResponseVO
    {
        public int id;
        public string username;
        public string password;
        public string name;
        public string club_name;
        public string email;
        public int credits;
        public int nlogins;
        public int id_country;
        public int state;
        public int guest_user;
        public string biography;
        public int keeper_price;
        public int id_keeper;
        public int id_division;
        public int points;
        public int id_logo;
        public int nsocios;
        public int id_sponsor;
        public int new_season_info;
        public int ranking;
        public int id_stadium;
        public int stadium_capacity;
        public int isfriend;
        public int best_ranking;
        public int tournaments_won;
        /// <summary>
        /// Owned addon entries of the kind that AddonsGameHelper.SetupGame and HideGoalkeeper scan,
        /// where only positive quantities count.
        /// </summary>
        public AddonResponseModel[] addons;
        public EquipResponseModel[] equipment;
        public ShoeResponseModel[] shoes;
        public long time;
    }
}
