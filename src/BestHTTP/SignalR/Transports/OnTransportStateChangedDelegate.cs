/*
 * Callback reporting a transport's old and new TransportStates.
 */
#pragma warning disable

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
