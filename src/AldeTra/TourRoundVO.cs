/*
 * Round data for a tour: ids, time, winner, game id, and one user's score.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourRoundVO
  {
    public int id_tour;
    public int id_round;
    public int time;
    public int winner;
    public string id_game;
    public int id_user;
    public int score;
  }
}
