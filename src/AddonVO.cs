/*
 * Serializable pairing of a string addon identifier with an integer type code.
 */
using System;

[Serializable()]
public class AddonVO
{
  public string id_addon;
  public int type;
}
