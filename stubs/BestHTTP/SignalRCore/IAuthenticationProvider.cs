// Stand-in for BestHTTP.SignalRCore.IAuthenticationProvider (BestHTTP): the app's hook into a
// hub connection's authentication. With IsPreAuthRequired the connection first calls
// StartAuthentication and waits for one of the two events; then it lets the provider prepare
// every request (PrepareRequest) and the hub URI (PrepareUri).
using System;

namespace BestHTTP.SignalRCore
{
    public interface IAuthenticationProvider
    {
        bool IsPreAuthRequired { get; }

        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;

        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        void StartAuthentication();

        void PrepareRequest(HTTPRequest request);

        Uri PrepareUri(Uri uri);

        void Cancel();
    }
}
