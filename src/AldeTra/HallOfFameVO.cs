/*
 * Serializable hall of fame row: user, division, club name, code and total.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class HallOfFameVO
  {
    public int id_user;
    public int id_division;
    public string club_name;
    public string code;
    public int total;
  }
}
