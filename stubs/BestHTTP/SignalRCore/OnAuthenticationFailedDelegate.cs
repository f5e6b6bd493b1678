// Stand-in for BestHTTP.SignalRCore.OnAuthenticationFailedDelegate (BestHTTP).
namespace BestHTTP.SignalRCore
{
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}
