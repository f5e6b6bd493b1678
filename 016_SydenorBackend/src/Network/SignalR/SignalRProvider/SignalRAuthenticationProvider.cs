/*
 * Supplies the access token from the OAuth token service to BestHTTP's SignalR hub connection.
 * StartAuthentication fetches a token once and reports the outcome through the two events.
 * PrepareRequest then sets the token as a bearer Authorization header and, for some requests, as
 * an access_token query parameter. PrepareUri rewrites WebSocket URIs through the same
 * PrepareUriImpl.
 */
using System;
using System.Threading;
using BestHTTP;
using BestHTTP.Connections;
using BestHTTP.SignalRCore;
using JetBrains.Annotations;
using Sydenor.Backend.Auth.AuthService;

namespace Sydenor.Backend.Network.SignalR.SignalRProvider
{
    /// <inheritdoc /> 
    [UsedImplicitly]
    public class SignalRAuthenticationProvider : IAuthenticationProvider
    {
        private readonly IOAuthTokenService oAuthTokenService;

        /// <inheritdoc /> 
        public SignalRAuthenticationProvider(IOAuthTokenService oAuthTokenService)
        {
            this.oAuthTokenService = oAuthTokenService;
        }

        /// <inheritdoc /> 
        public bool IsPreAuthRequired => true;

        /// <inheritdoc /> 
        public event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;

        /// <inheritdoc /> 
        public event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        /// <inheritdoc /> 
        public async void StartAuthentication()
        {
            try
            {
                var accessToken = await oAuthTokenService.GetAccessTokenAsync(CancellationToken.None, false);
                // Only an empty token or a thrown exception counts as failure; the token itself is
                // not kept here.
                if (string.IsNullOrEmpty(accessToken))
                {
                    OnAuthenticationFailed?.Invoke(this, "Access token is null or empty");
                }
                else
                {
                    OnAuthenticationSucceded?.Invoke(this);
                }
            }
            catch (Exception exception)
            {
                OnAuthenticationFailed?.Invoke(this, $"Access token is not reachable. Exception: {exception}");
            }
        }

        /// <inheritdoc /> 
        public async void PrepareRequest(HTTPRequest request)
        {
            var accessToken = await oAuthTokenService.GetAccessTokenAsync(CancellationToken.None, false);
            
            if (!string.IsNullOrEmpty(accessToken))
            {
                request.SetHeader("Authorization", "Bearer " + accessToken);
            }

            // The query parameter is added only when the current URI is not plain HTTP and the
            // original URI is not WebSocket; otherwise the header alone carries the token.
            if (HTTPProtocolFactory.GetProtocolFromUri(request.CurrentUri) != SupportedProtocols.HTTP &&
                HTTPProtocolFactory.GetProtocolFromUri(request.Uri) != SupportedProtocols.WebSocket)
            {
                request.Uri = PrepareUriImpl(request.Uri, accessToken);
            }
        }

        // ReSharper disable once ConditionIsAlwaysTrueOrFalse
        /// <inheritdoc /> 
        public Uri PrepareUri(Uri uri)
        {
            // Uri.Query keeps its leading '?', so "??a=1" means the query itself began with '?'.
            // Both characters are cut and UriBuilder puts one back, giving "?a=1" with no token
            // added.
            if (uri.Query.StartsWith("??"))
            {
                var newUri = new UriBuilder(uri) { Query = uri.Query.Substring(2) };
                return newUri.Uri;
            }

            if (HTTPProtocolFactory.GetProtocolFromUri(uri) == SupportedProtocols.WebSocket)
            {
                uri = PrepareUriImpl(uri);
            }

            return uri;
        }

        /// <inheritdoc /> 
        public void Cancel()
        {
        }

        /// <summary>
        /// Prepares the request uri
        /// </summary>
        private Uri PrepareUriImpl(Uri uri, string accessToken = null)
        {
            // Existing parameters are kept: "?x=1" becomes "?x=1&access_token=abc" and an empty
            // query becomes "?access_token=abc"; with no token the value is empty. Only scheme,
            // host, port and path are copied over.
            var delimiter = string.IsNullOrEmpty(uri.Query) ? "?" : uri.Query + "&";

            var newUri = new UriBuilder(uri.Scheme, uri.Host, uri.Port, uri.AbsolutePath,
                                        delimiter + "access_token=" + accessToken);

            return newUri.Uri;
        }
    }
}
