/*
 * States a SignalR connection passes through, as reported by OnStateChanged.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }
}
