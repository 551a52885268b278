#pragma warning disable

namespace AldeTra
{
    public enum OrientationType
    {
        /// <summary>
        /// HORIZONTAL is zero, the default for an unassigned orientation.
        /// </summary>
        HORIZONTAL,
        VERTICAL
    }
}
