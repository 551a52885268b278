#pragma warning disable

using System;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback on a WebSocket error, carrying the exception.
    /// </summary>
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
}
