/*
 * Callback for data on a connection that is not a hub message.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
}
