// Stand-in for BestHTTP.Connections.HTTPProtocolFactory (BestHTTP): tells the protocol from a
// URI's scheme (ws/wss: WebSocket, http/https: HTTP).
using System;

namespace BestHTTP.Connections
{
    public static class HTTPProtocolFactory
    {
        public static SupportedProtocols GetProtocolFromUri(Uri uri)
        {
            if (uri == null || !uri.IsAbsoluteUri)
            {
                return SupportedProtocols.Unknown;
            }

            switch (uri.Scheme.ToLowerInvariant())
            {
                case "ws":
                case "wss":
                    return SupportedProtocols.WebSocket;
                case "http":
                case "https":
                    return SupportedProtocols.HTTP;
                default:
                    return SupportedProtocols.Unknown;
            }
        }
    }
}
