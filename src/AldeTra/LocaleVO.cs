/*
 * Serializable locale entry: id, display name and a folder string.
 */
using System;
namespace AldeTra
{
  [Serializable()]
  public class LocaleVO
  {
    public String id;
    public String name;
    public string folder;
  }
}
