/*
 * Authentication schemes; Unknown is first and thus the default value.
 */
#pragma warning disable

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
