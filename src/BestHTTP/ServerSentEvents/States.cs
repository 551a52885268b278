/*
 * States reported by OnStateChangedDelegate, starting at Initial and ending at Closed.
 */
#pragma warning disable

namespace BestHTTP.ServerSentEvents
{
    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
