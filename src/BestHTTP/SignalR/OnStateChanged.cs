/*
 * Callback reporting a connection's old and new ConnectionStates.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
}
