/*
 * Serializable class with no members, so JSON loaded into it has nothing to fill.
 */
using System;
using UnityEngine;

namespace AldeTra
{
  [Serializable]
  public class OpponentModel
  {
   
  }
}
