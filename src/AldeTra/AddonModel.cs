/*
 * Shop addon data, plus serializable server replies listing a user's addons, shoes and equipment
 * by integer ids and quantities. AddonModel is filled by JsonUtility or SetData, and its type is
 * derived from the id string rather than stored.
 */
using System;
using UnityEngine;

namespace AldeTra
{
  [Serializable]
  public class AddonModel
  {
    public String id;
    public String name;
    public String description;
    public Int32 price;
    public Int32 quantity;
    public Int32 effect;
    public String image_id;
    public int id_addon_type;

    /// <summary>
    /// -1 means the id has not been parsed yet; JsonUtility does not serialize this private field.
    /// </summary>
    private int _type = -1;
    public AddonType type
    {
      get
      {
        // Parses id once and caches the result, so id "3" gives 3 on every later read. A
        // non-numeric id makes TryParse store 0, and that 0 is cached too. A negative number keeps
        // the check true, so it is parsed again on each read.
        if(_type < 0) 
        {
          Int32.TryParse(id, out _type);
        }
        return (AddonType)_type;
      }
    }

    /// <summary>
    /// Overwrites every field except id_addon_type, and a type already cached from an earlier id is
    /// kept.
    /// </summary>
    public void SetData(String id, String name,String desc, Int32 price, Int32 quantity, Int32 effect, String image_id)
    {
      this.id = id;
      this.name = name;
      this.description = desc;
      this.price = price;
      this.quantity = quantity;
      this.effect = effect;
      this.image_id = image_id;
    }
  }

  [Serializable]
  public class EquipResponseModel
  {
    public int id_user;
    public int id;
  }
  [Serializable]
  public class ShoeResponseModel
  {
    public int id_user;
    public int quantity;
    public int id;
  }

  [Serializable]
  public class AddonResponseModel
  {
    public int id_user;
    public int id_addon;
    public int quantity;
    public int id;
    public int id_addon_type;
  }
}
