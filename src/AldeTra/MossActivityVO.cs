/*
 * Activity entries whose message is built by filling a sentence template with comma-separated
 * arguments, plus a type record that pairs an id with a sentence.
 */
using System;

namespace AldeTra
{
  [Serializable()]
  public class ActivityVO
  {
    /// <summary>
    /// Placeholders are filled by argument position, so arguments past the third are ignored.
    /// </summary>
    private static readonly string[] args_format = { "[a]", "[b]", "[c]" };
    public int id_activity_type;
    public string message;
    public string args;
    public string date;
    /// <summary>
    /// Example with id_activity_type 2, args "-1500,7" and template "[a] for [b]": [a] gets
    /// StringUtil.FormatCredits("1500") because the minus is stripped before parsing, and [b] gets
    /// keeper 7's name. A non-numeric argument is inserted as it is. An empty one, like the middle
    /// of "5,,x", fails both branches and clears its placeholder.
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
          if (i == 1 && !string.IsNullOrEmpty(argsArray[i]) && this.id_activity_type == 2)
          {
            var keeper = Core.main.gameData.GetKeeperById(argsArray[i]);
            pMessage = pMessage.Replace(args_format[i], keeper.name);
            continue;
          }

          int parsedVal;
          pMessage = pMessage.Replace(args_format[i], int.TryParse(argsArray[i].Replace("-",string.Empty), out parsedVal) ? StringUtil.FormatCredits(argsArray[i].Replace("-", string.Empty)) : argsArray[i]);
        }
        this.message = pMessage.Replace(".0",string.Empty);
      }
      else
      {
        // Null or empty args leaves the template unchanged, placeholders included.
        this.message = phraseTemplate;
      }
    }
  }

  [Serializable()]
  public class ActivityTypeVO
  {
    public int id;
    public string sentence;
  }
}
