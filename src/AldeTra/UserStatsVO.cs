/*
 * Player statistics: season and career counts, with win percentage and season as strings, plus
 * notable games and a game list.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class UserStatsVO
  {
    public bool IsDataLoaded;
    public int division;
    public int played;
    public int matches_win;
    public int matches_lost;
    public int goals_scored;
    public int goals_conceded;
    public int points;
    public String season;
    public String win_percent;
    public int ranking;
    public int seasons_played;
    public int seasons_won;
    public int tours_played;
    public int tours_won;

    /// <summary>
    /// Four notable results, each a full GameResultVO that GetGameResult can label.
    /// </summary>
    public GameResultVO big_win;
    public GameResultVO big_lose;
    public GameResultVO most_goals;
    public GameResultVO least_goals;

    public GameResultVO[] games;
  }
}
