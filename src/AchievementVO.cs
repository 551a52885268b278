/*
 * Serializable achievement record with name, description, prize and integer type and state codes.
 */
using System;

[Serializable()]
public class AchievementVO
{
  public int id;
  public string name;
  public string description;
  public int prize;
  public int type;
  public int state;
}
