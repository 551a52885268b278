#pragma warning disable

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback receiving a text message as a string.
    /// </summary>
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
}
