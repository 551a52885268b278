/*
 * Wrapper for JSON carrying a single id_tour field.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TourIdVO
  {
    public int id_tour;
  }
}
