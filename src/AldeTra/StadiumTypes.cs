/*
 * Stadium level: capacity range, maintenance cost, and float league and cup ticket prices.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class StadiumTypes
  {
    public int id;
    public string description;
    public int capacity_min;
    public int capacity_max;
    public int maintenance;
    public float ticket_league;
    public float ticket_cup;
  }
}
