/*
 * Text color kinds; NULL is set to -1, so the default value 0 is FLAT.
 */
#pragma warning disable

namespace AldeTra
{
    public enum TextColorType
    {
        NULL    = -1,
        FLAT    = 0,
        HIGHLIGHT = 1,
        LIST_HEADER = 2
    }
}
