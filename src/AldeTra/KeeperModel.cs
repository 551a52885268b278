/*
 * Goalkeeper data filled from JSON, plus its wage and price level, which Load looks up from
 * id_level in the shared game data.
 */
using System;
using UnityEngine;

namespace AldeTra
{
  [Serializable]
  public class KeeperModel
  {
    public int id;
    public Int32 gkuses;
    public String name;
    public Int32 id_country;
    public Int32 id_level;
    public Int32 id_type;
    public Int32 decade;
    public Int32 caps;
    public String club;
    public String birth_date;
    public KeeperLevel level;
   
    /// <summary>
    /// level does not follow id_level on its own, so this must run again after id_level changes.
    /// </summary>
    public void Load()
    {
      level = Core.main.gameData.GetLevelById(id_level);
    }
  }

  [Serializable]
  public class KeeperLevel
  {
    public int id;
    public string level;
    public int weekly_wage;
    public int price_min;
    public int price_max;
  }
  
}
