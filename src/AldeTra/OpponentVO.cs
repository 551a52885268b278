/*
 * Opponent profile as received; division, points, ranking and the keeper id are strings, while the
 * user and country ids are integers.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class OpponentVO
  {
    public int id_user;
    public string name;
    public string club_name;
    public string id_logo;
    public int id_country;
    public string division;
    public string points;
    public string biography;
    public string id_keeper;
    public string keeper_name;
    public string ranking;
    public int posiiton;
  }
  
}
