/*
 * SignalR transports with fixed values 0 to 2; WebSocket is 0.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public enum TransportTypes
    {
        WebSocket    = 0,

        ServerSentEvents = 1,

        LongPoll     = 2
    }
}
