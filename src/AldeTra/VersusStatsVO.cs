/*
 * Head-to-head record: win and loss counters, and the games, each holding a winner id.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class VersusStatsVO
  {
    public int wins;
    public int losts;
    public GameStat[] games;

    

    /// <summary>
    /// Adds to wins and losts without resetting them, so a second call counts every game twice;
    /// each game increments exactly one counter.
    /// </summary>
    public void CalculateWinsLosses()
    {
      for (int i = 0; i < games.Length; i++)
      {
        if (games[i].winner == Core.main.player.UserID)
        {
          losts++;
        }
        else
        {
          wins++;
        }
      }
    }
  }

  [Serializable()]
  public class GameStat
  {
    public int winner;
  }
}
