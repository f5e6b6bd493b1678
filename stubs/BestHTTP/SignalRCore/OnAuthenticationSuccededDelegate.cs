// Stand-in for BestHTTP.SignalRCore.OnAuthenticationSuccededDelegate (BestHTTP).
namespace BestHTTP.SignalRCore
{
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}
