/*
 * Callback signatures for an EventSource: an error with its text, incoming messages and events,
 * general notices, a retry callback that returns bool, and state changes with old and new States.
 */
#pragma warning disable

namespace BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);
}
