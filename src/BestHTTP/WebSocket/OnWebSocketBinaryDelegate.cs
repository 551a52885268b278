#pragma warning disable


namespace BestHTTP.WebSocket
{
    /// <summary>
    /// Callback receiving a binary message as a byte array.
    /// </summary>
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
}
