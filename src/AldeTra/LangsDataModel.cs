/*
 * Per-language strings; HideInInspector hides them in the Unity Inspector, but they are still
 * serialized.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class LangsDataModel
  {
    [HideInInspector]
    public string pt;
    [HideInInspector]
    public string pt2;
    [HideInInspector]
    public string en;
  }
  
}
