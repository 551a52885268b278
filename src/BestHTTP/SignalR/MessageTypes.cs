/*
 * Kinds of SignalR server message, as reported through IServerMessage.Type.
 */
#pragma warning disable

namespace BestHTTP.SignalR
{
    public enum MessageTypes
    {
        KeepAlive,

        Data,

        Multiple,

        Result,

        Failure,

        MethodCall,

        Progress
    }
}
