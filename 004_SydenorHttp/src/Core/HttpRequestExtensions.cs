/*
 * Extension helpers for HttpRequestMessage: a per-request timeout kept in the request's property
 * bag, a Bearer authorization setter, and copies of a request and its content so that the request
 * can be sent again as a new message.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Sydenor.Http.Core
{
    public static class HttpRequestExtensions
    {
        private const string TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage thiz, TimeSpan? timeout)
        {
            if (thiz == null)
                throw new ArgumentNullException(nameof(thiz));

            // A null timeout is stored as a null entry rather than removing the key; GetTimeout
            // reads both cases back as null.
            thiz.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage thiz)
        {
            if (thiz == null)
                throw new ArgumentNullException(nameof(thiz));

            thiz.Properties.TryGetValue(TimeoutPropertyKey, out var timeout);
            // The as-cast yields null both when the key is missing and when the stored value is
            // not a TimeSpan.
            return timeout as TimeSpan?;
        }

        public static void SetJwtToken(this HttpRequestMessage request, string token)
        {
            // A null or empty token clears the Authorization header instead of sending an empty
            // Bearer value.
            if (string.IsNullOrEmpty(token))
            {
                request.Headers.Authorization = null!;
            }
            else
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
        }

        public static async Task<HttpRequestMessage> CloneAsync(this HttpRequestMessage request)
        {
            // Content headers travel with CloneContentAsync, because request.Headers holds only
            // the request-level headers copied below.
            var result = new HttpRequestMessage(request.Method, request.RequestUri)
            {
                Content = await request.Content.CloneContentAsync().ConfigureAwait(false),
                Version = request.Version
            };

            foreach (var property in request.Properties)
            {
                result.Properties.Add(property);
            }

            foreach (var header in request.Headers)
            {
                result.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return result;
        }
        
        public static async Task<HttpContent> CloneContentAsync(this HttpContent content)
        {
            if (content == null) return null!;
            var ms = new MemoryStream();
            await content.CopyToAsync(ms).ConfigureAwait(false);
            // The stream is rewound after the copy so the new StreamContent reads the body from
            // its first byte; the whole body is held in memory.
            ms.Position = 0;

            var result = new StreamContent(ms);

            foreach (var header in content.Headers)
            {
                result.Headers.Add(header.Key, header.Value);
            }

            return result;
        }
    }
}
