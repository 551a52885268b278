/*
 * Callback receiving the provider after authentication succeeds.
 */
#pragma warning disable

namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
