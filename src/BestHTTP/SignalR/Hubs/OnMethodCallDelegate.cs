/*
 * Callback signature with the hub, method name and params arguments.
 */
#pragma warning disable
using BestHTTP.SignalR.Hubs;

namespace BestHTTP.SignalR.Hubs
{
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
}
