/*
 * Predefined chat text with an id and a pack number.
 */
using System;

namespace AldeTra
{
  [Serializable]
  public class PredefinedMsgModel
  {
    public String id;
    public Int32 pack;
    public String text;

    /// <summary>
    /// Id "4", pack 1 and text "Hi" give ['id': 4, 'pack': 1, 'text': Hi].
    /// </summary>
    public override string ToString()
    {
      return "['id': " + this.id + ", 'pack': " + this.pack + ", 'text': " + this.text + "]";
    }
  }
  
}
