#pragma warning disable

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback receiving the WebSocket once it has opened.
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
