/*
 * Sort order for rankings; Ascending is first and so the default value.
 */
#pragma warning disable

namespace AldeTra
{
    public enum RankingDirection
    {
        Ascending,

        Descending
    }
}
