/*
 * User settings; CurrentLang is "pt" until something overwrites it.
 */
using System;
namespace AldeTra
{
  [Serializable]
  public class UserSettings
  {
    public string CurrentLang = "pt";
  }
}
