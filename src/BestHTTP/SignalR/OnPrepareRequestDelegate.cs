/*
 * Callback given the connection, an HTTP request and its RequestTypes kind.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnPrepareRequestDelegate(Connection connection, BestHTTP.HTTPRequest req, RequestTypes type);
}
