/*
 * Callback pairing the original client message with a progress message.
 */
#pragma warning disable
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
}
