/*
 * Groups a setting can belong to; None is the default value.
 */
#pragma warning disable

namespace AldeTra
{
    public enum SettingsGroup
    {
        None,
        Activity,
        Sockets
    }
}
