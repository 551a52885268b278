/*
 * Minimal tournament id and name; id 3 and name "Cup" print as {id:3, name:Cup}.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourSimpleVO
  {
    public int id;
    public string name;

    public override string ToString()
    {
      return "{id:" + id + ", name:" + name + "}";
    }
  }
}
