/*
 * Tournament listing: prizes as float amounts and as string prize and description pairs, buy-in,
 * player limits, state, winner, a signed flag and a start time string.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class TournamentVO
  {
    
    public int id_tournament;
    public string name;
    public int usersInTournament;

    public float prizemoney1;
    public float prizemoney2;
    public float prizemoney3;

    public string gameStart;
    public int buyIn;
    public int numOfPlayers;
    public int minPlayers;
    public int maxPlayers;

    public int timestamp;
    public int state;
    public string creationDate;

    public int pqtour;
    public int winner;
    public string winner_name;

    public bool signed;
    public int hasPass;

    public string prize1;
    public string prize1Description;

    public string prize2;
    public string prize2Description;

    public string prize3;
    public string prize3Description;

    /// <summary>
    /// Rewrites gameStart in place. It is parsed with Convert.ToDateTime under the current culture,
    /// passed through DateUtil's timestamp conversions, and reformatted as dd/MM/yyyy HH:mm:ss.
    /// Text that Convert.ToDateTime cannot read throws FormatException.
    /// </summary>
    public void UpdateToCurrentTimeZone()
    {
      gameStart = DateUtil.TimestampToDate(DateUtil.ConvertToTimestamp(Convert.ToDateTime(gameStart))).ToString("dd/MM/yyyy HH:mm:ss");
    }

  }
}
