/*
 * Callback signature for a connection error, with the error text.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnErrorDelegate(Connection connection, string error);
}
