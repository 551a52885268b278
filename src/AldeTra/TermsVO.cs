/*
 * Terms and privacy texts per language; SetData overwrites only the fields the JSON contains.
 */
using System;
using UnityEngine;
namespace AldeTra
{
  [Serializable()]
  public class TermsVO
  {
    public LangsDataModel terms;
    public LangsDataModel privacy;

    public void SetData(String data)
    {
      JsonUtility.FromJsonOverwrite(data, this);
    }

  }
}
