/*
 * One user's side of a tournament game, with club and profile figures plus score, saves, prize and
 * position; TourGameVO holds two of these.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class TourGameUserVO
  {
    public int id;
    public int id_country;
    public int sponsor;
    public int associates;
    public int lastVictories;
    public string club_name;
    public int prize;
    public int points;
    public int stadium_capacity;
    public int score;
    public int saves;
    public int credits;
    public string name;
    public int logo;
    public int stadium;
    public int position;
    public int countryCode;
  }
}
