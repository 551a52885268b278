/*
 * Event callback with the same shape as SocketIOAckCallback, but a distinct type.
 */
#pragma warning disable

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}
