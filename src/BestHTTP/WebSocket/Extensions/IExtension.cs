/*
 * WebSocket extension contract: it adds negotiation data to an HTTP request, parses the reply from
 * a WebSocketResponse, sets frame header bits, and encodes or decodes frame payloads.
 */
#pragma warning disable
using BestHTTP.WebSocket.Frames;

namespace BestHTTP.WebSocket.Extensions
{
    public interface IExtension
    {
        void AddNegotiation(BestHTTP.HTTPRequest request);
        bool ParseNegotiation(BestHTTP.WebSocket.WebSocketResponse resp);

        byte GetFrameHeader(WebSocketFrame writer, byte inFlag);
        byte[] Encode(WebSocketFrame writer);
        byte[] Decode(byte header, byte[] data);
    }
}
