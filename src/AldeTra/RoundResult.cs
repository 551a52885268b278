/*
 * String constants for a round's outcome: goal, miss or defense.
 */
namespace AldeTra
{
  public class RoundResult
  {
    public const string RESULT_GOAL = "goal";
    public const string RESULT_MISS = "miss";
    public const string RESULT_DEFENSE = "defense";
  }
}
