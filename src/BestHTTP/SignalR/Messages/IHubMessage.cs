/*
 * Hub message identified by an unsigned 64-bit invocation id.
 */
#pragma warning disable
using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        UInt64 InvocationId { get; }
    }
}
