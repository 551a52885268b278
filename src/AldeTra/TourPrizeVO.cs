/*
 * Prize for a finishing position, with prize, reward and reward description as strings.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourPrizeVO
  {
    public int position;
    public string prize;
    public string reward;
    public string reward_desc;
  }
}
