#pragma warning disable


namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback on a WebSocket error, carrying only a reason text.
    /// </summary>
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
}
