/*
 * League table row for one club, and a page of such rows with a total page count, the current page
 * and an offset.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class LeagueTableVO
  {
    public int id_user;
    public int id_country;
    public int points;
    public int division;
    public string club_name;
    public int matches_win;
    public int matches_lost;
    public int played;
    public string code;
  }
  [Serializable()]
  public class ChampionTableVO
  {
    public int totalPages;
    public int page;
    public int offset;
    public LeagueTableVO[] list;
  }
}
