/*
 * Serializable record of one game between two users.
 */
using System;

namespace AldeTra
{
  [Serializable]
  public class GameResultVO
  {
    /// <summary>
    /// Scores 3 and 1 with opponent "Lions" give "3-1  (Lions)", with two spaces before the
    /// bracket; passing false gives "3-1".
    /// </summary>
    public string GetGameResult(bool teamName)
    {
      return score_user1 +"-" + score_user2 + (teamName?"  (" + oponent_name + ")":string.Empty);
    }

    public Int32 id_user1;
    public Int32 id_user2;
    public Int32 score_user1;
    public Int32 score_user2;
    public Int32 spectators;
    public Int32 id_winner;
    public String type;
    public string oponent_name;
    public int dif;
    public int id_country;
    public string date;

  }
}
