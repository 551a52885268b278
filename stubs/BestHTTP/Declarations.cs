// Stands in for the BestHTTP types that the src/BestHTTP delegates and interfaces name but the game
// never uses (SignalR, SocketIO, Server-Sent Events, WebSocket frames): bare declarations only.
namespace BestHTTP
{
    public abstract class ConnectionBase { }
}

namespace BestHTTP.ServerSentEvents
{
    public sealed class EventSource { }
    public sealed class Message { }
}

namespace BestHTTP.SignalR
{
    public sealed class Connection { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public abstract class ClientMessage { }
    public sealed class MethodCallMessage { }
    public sealed class FailureMessage { }
    public sealed class ProgressMessage { }
    public sealed class ResultMessage { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.SignalR.Transports
{
    public abstract class TransportBase { }
    public enum TransportStates { }
}

namespace BestHTTP.SocketIO
{
    public sealed class Socket { }
    public sealed class Packet { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
    public sealed class WebSocketFrame { }
    public sealed class WebSocketFrameReader { }
}
