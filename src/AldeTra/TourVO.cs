/*
 * Tournament summary with three prize amounts, entrant count, winner, status and chat history.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourVO
  {
    public int id_tour;
    public string name;
    public string date;
    public int prizemoney1;
    public int prizemoney2;
    public int prizemoney3;
    public int usersInTournament;
    public int winner;

    /// <summary>
    /// Private without SerializeField, so JsonUtility neither fills nor writes myPrize; code must
    /// assign it.
    /// </summary>
    private TourPrizeVO _myPrize;
    public TourPrizeVO myPrize
    {
      get
      {
        return _myPrize;
      }
      set
      {
        _myPrize = value;
      }
    }

    public int status;
    public string chatHistory;
  }

}
