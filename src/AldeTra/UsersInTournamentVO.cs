/*
 * Tournament participant row, and the details reply wrapping the registered count, an integer
 * already-registered flag and the participant list.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class UsersInTournamentVO 
  {
    public int id_user;
    public string club_name;
    public int points;
    public int id_country; 
    public int id_division;
    public int ranking;
    public int pos;
    public int finalRound;
    public string name;
    public int prizemoney;
    public int gf;
    public int ga;
    public string code;


  }

  [Serializable]
  public class TournamentsDetailsVO
  {
    public int registeredPlayers;
    public int alreadyRegistered;
    public UsersInTournamentVO[] userInTournament;
  }
}
