/*
 * End of one tournament game: game, round and tour ids, both users with their scores, and the
 * winner id.
 */
using System;
using UnityEngine;

namespace AldeTra
{
  [Serializable()]
  public class TourGameEndVO
  {
    public string id_game;
    public int id_round;
    public int id_tour;
    public int id_user_1;
    public int id_user_2;
    public int user_1_score;
    public int user_2_score;
    public int id_winner;
  }
 
}
