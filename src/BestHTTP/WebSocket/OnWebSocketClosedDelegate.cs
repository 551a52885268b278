#pragma warning disable

using System;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback on close with a 16-bit status code and a message text.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}
