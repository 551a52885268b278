/*
 * Socket.IO transport states; Connecting is first and so the default value.
 */
#pragma warning disable

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
