/*
 * Result code of an API call; Error is 0, so a default, unset value reads as Error.
 */
#pragma warning disable

namespace AldeTra
{
    public enum APIResponseCode
    {
        Error = 0,
        Success = 1
    }
}
