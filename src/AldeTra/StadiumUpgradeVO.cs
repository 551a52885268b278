/*
 * Upgrade name and cost pair, both kept as strings.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class StadiumUpgradeVO
  {
    public String Upgrade;
    public String Cost;
  }
}
