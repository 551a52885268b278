/*
 * Credential subset that PlayerModel saves to and loads from PlayerPrefs as JSON.
 */
using System;

namespace AldeTra
{
  [Serializable]
  public class PlayerStorableModel
  {
    public string email;
    public string facebookID;
    public string facebookToken;
    public string username;
    public string password;
  }
}
