/*
 * Socket.IO transports with fixed values: Polling is 0 and WebSocket is 1.
 */
#pragma warning disable


namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling = 0,
        WebSocket = 1
    }
}
