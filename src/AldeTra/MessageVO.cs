/*
 * Serializable inbox or outbox message; every field, including the ids, the read flag and the
 * date, is a string.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class MessageVO
  {
    public string id_message;
    public string from_user;
    public string to_user;
    public string subject;
    public string message;
    public string read;
    public string date;
    public string club_name;
    public string username;
  }
}
