using System;

namespace AldeTra
{
    /// <summary>
    /// Register reply codes: one bit per failed check, several may be set at once (laid out like
    /// MossErrors: email bits 1-4, club name bits 8-32, user name bits 128-256). RET_UNKNOWN (-1)
    /// is an error without details.
    /// </summary>
    [Flags]
    public enum GenericResponseErrors
    {
        RET_UNKNOWN = -1,
        RET_INVALID_EMAIL = 0x1,
        RET_ACCOUNT_EXISTS = 0x2,
        RET_IS_BLACKLISTED = 0x4,
        RET_INVALID_TEAMNAME = 0x8,
        RET_TEAM_EXISTS = 0x10,
        RET_TEAMNAME_BLACKLISTED = 0x20,
        RET_INVALID_USERNAME = 0x80,
        RET_USERNAME_BLACKLISTED = 0x100
    }
}
