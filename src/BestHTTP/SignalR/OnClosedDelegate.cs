/*
 * Callback signature receiving the SignalR connection that closed.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnClosedDelegate(Connection connection);
}
