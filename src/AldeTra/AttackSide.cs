/*
 * String constants holding the lower-case names of the three attack sides.
 */
namespace AldeTra
{
  public class AttackSide
  {
    public const string SIDE_LEFT = "left";
    public const string SIDE_CENTER = "center";
    public const string SIDE_RIGHT = "right";
  }
}
