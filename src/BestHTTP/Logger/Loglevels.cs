/*
 * Log levels stored in a byte, ordered from All up to None.
 */
#pragma warning disable

namespace BestHTTP.Logger
{
    public enum Loglevels : byte
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }
}
