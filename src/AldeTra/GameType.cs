/*
 * String constants for game kinds; the friendly kind's value is "duel".
 */
namespace AldeTra
{
  public class GameType
  {
    public const string GAME_TOUR = "tour";
    public const string GAME_FRIENDLY = "duel";
    public const string GAME_LEAGUE = "league";
    public const string GAME_TRAINING = "training";
  }
}
