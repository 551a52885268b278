/*
 * Team news entry whose message is built from a sentence template and comma-separated args. value,
 * operation, season, week and date hold the entry's figures and timing.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class TeamNewsVO
  {
    /// <summary>
    /// Only the first three arguments are used, as [a], [b] and [c].
    /// </summary>
    private static readonly string[] args_format = { "[a]", "[b]", "[c]" };
    public int id_activity_type;
    public string args;
    public int value;
    public int operation;
    public string id_season;

    public int week;
    public string date;
    public string message;

    /// <summary>
    /// Unlike ActivityVO, the second argument is looked up as a keeper id for every activity type,
    /// and other arguments go in as given, with no credit formatting or minus removal. Example:
    /// args "1500.0,7" with "[a] for [b]" gives "1500 for " followed by keeper 7's name.
    /// </summary>
    public void BuildMessage(string phraseTemplate)
    {
      string[] argsArray = null;
      string pMessage = phraseTemplate;
      if (!string.IsNullOrEmpty(this.args))
      {
        argsArray = this.args.Split(',');
      }
    
      if (argsArray != null && argsArray.Length > 0)
      {
        for (int i = 0; i < argsArray.Length; i++)
        {
          if (i >= args_format.Length)
          {
            break;
          }

          //Is a Keeper ID
          if(i == 1 && !string.IsNullOrEmpty(argsArray[i]))
          {
            var keeper = Core.main.gameData.GetKeeperById(argsArray[i]);
            pMessage = pMessage.Replace(args_format[i], keeper.name);
            continue;
          }
          
          pMessage = pMessage.Replace(args_format[i], argsArray[i]);
        }
        // Removes a ".0" that ends a number, e.g. "1500.0" reads "1500" and "1.05" stays.
        this.message = System.Text.RegularExpressions.Regex.Replace(pMessage, "\\.0(?!\\d)", string.Empty);
      }
      else
      {
        // Null or empty args keeps the template with its placeholders.
        this.message = phraseTemplate;
      }
    }
    
    
  }
}
