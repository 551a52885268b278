/*
 * Callback pairing the original client message with its failure message.
 */
#pragma warning disable
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
}
