#pragma warning disable
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback receiving a frame reader for a frame that is not yet complete.
    /// </summary>
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, WebSocketFrameReader frame);
}
