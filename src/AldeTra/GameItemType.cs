/*
 * Item categories numbered from 1, so a zero or default value matches no member.
 */
#pragma warning disable

namespace AldeTra
{
    public enum GameItemType
    {
        Addon = 1,
        Shoe = 2,
        Equipment = 3
    }
}
