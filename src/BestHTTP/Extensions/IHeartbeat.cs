/*
 * Contract for objects updated on a heartbeat, each call passing a TimeSpan.
 */
#pragma warning disable

using System;


namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}
