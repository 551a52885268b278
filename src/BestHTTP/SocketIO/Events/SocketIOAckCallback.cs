/*
 * Acknowledgement callback with the socket, the packet and params arguments.
 */
#pragma warning disable

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
