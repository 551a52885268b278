/*
 * Callback for failed authentication, giving the provider and a reason text.
 */
#pragma warning disable
namespace BestHTTP.SignalR.Authentication
{
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
