/*
 * Side a defense is placed on; Middle is first and so the default value.
 */
#pragma warning disable

namespace AldeTra
{
    public enum DefenseSide
    {
        Middle,
        Left,
        Right
    }
}
