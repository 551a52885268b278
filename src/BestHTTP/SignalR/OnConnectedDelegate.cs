/*
 * Callback signature receiving the SignalR connection once it is connected.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnConnectedDelegate(Connection connection);
}
