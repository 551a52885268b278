/*
 * Server message that reports its type and parses an untyped data object.
 */
#pragma warning disable
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }
        void Parse(object data);
    }
}
