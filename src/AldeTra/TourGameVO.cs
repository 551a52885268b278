/*
 * Tournament bracket data. TourTableVO.Parse overlays JSON, then groups the flat game table by
 * id_round into tourTable, one list per round in ascending order. TourGameVO pairs two user sides
 * with the round, state and winner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourGameVO
  {
    public TourGameUserVO user_1;
    public TourGameUserVO user_2;
    public int id_winner;
    public int id_tour;
    public string id_game;
    public int id_round;
    public string state;
    /// <summary>
    /// Users 5 "Lions" scoring 2 and 9 "Tigers" scoring 1, with state "done", give {5 : Lions - 2 ,
    /// 9 : Tigers,1} state: done. Both users must be non-null.
    /// </summary>
    public override string ToString()
    {
      return "{" + user_1.id + " : " + user_1.club_name + " - " + user_1.score + " , " + user_2.id + " : " + user_2.club_name + "," + user_2.score + "} state: " + state;
    }
  }

  [Serializable()]
  public class TourTableVO
  {
    public int id_tour;
    /// <summary>
    /// Private but marked SerializeField, so JsonUtility fills it from the JSON "table" array; only
    /// Parse reads it.
    /// </summary>
    [SerializeField]
    TourGameVO[] table;
    public int state;
    /// <summary>
    /// Built by Parse, so index 0 holds the games of the lowest id_round.
    /// </summary>
    public List<List<TourGameVO>> tourTable;

    public void Parse(string text)
    {
      JsonUtility.FromJsonOverwrite(text, this);

      // Rounds 2, 1, 2 in table give {1: [g2], 2: [g1, g3]}, keeping table order inside each
      // round.
      Dictionary<int, List<TourGameVO>> orderedGameList = new Dictionary<int, List<TourGameVO>>();
      for (int i = 0; i < table.Length; i++)
      {
        int round = table[i].id_round;
        if (!orderedGameList.ContainsKey(round))
        {
          orderedGameList[round] = new List<TourGameVO>();
        }
        orderedGameList[round].Add(table[i]);
      }

      tourTable = new List<List<TourGameVO>>();
      List<int> keys = new List<int>(orderedGameList.Keys);
      // Dictionary key order is not sorted order, so the keys are sorted to put rounds in
      // ascending order.
      keys.Sort();
      for (int i = 0; i < keys.Count; i++)
      {
        tourTable.Add(orderedGameList[keys[i]]);
      }

    }
    public override string ToString()
    {
      string s = "TourTableVO.table :";
      // Requires Parse first. ROUND prints the list position counting from 0, not id_round.
      for (int i = 0; i < tourTable.Count; i++)
      {
        var roundGames = tourTable[i];
        s += "=============================";
        s += "\nROUND : " + i + " \n";
        for (int j = 0; j < roundGames.Count; j++)
        {
          s += roundGames[j].ToString();
          s += "\n";
        }
        s += "\n";
        s += "=============================";
      }
      return s;
    }
  }
  [Serializable()]
  public class TourGameRoundVO
  {
    public int id_tour;
    public int id_round;
    public int id_game;
    public int id_user;
    public int score;
  }
}
