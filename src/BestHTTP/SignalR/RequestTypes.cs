/*
 * Kinds of HTTP request a SignalR connection prepares, from Negotiate to Ping.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }
}
