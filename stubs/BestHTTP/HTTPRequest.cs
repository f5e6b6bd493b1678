// Stand-in for BestHTTP.HTTPRequest (BestHTTP): the request that an authentication provider
// prepares; the hub connection stand-in copies its headers and URI onto the real HTTP and
// WebSocket requests.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public HTTPRequest(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; set; }

        /// <summary>
        /// The URI the request goes to now; this stand-in follows no redirects, so it is Uri.
        /// </summary>
        public Uri CurrentUri => Uri;

        /// <summary>
        /// Sets a header, replacing a header of the same name.
        /// </summary>
        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        internal IReadOnlyDictionary<string, string> Headers => headers;
    }
}
