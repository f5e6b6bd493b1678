using System;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace Sydenor.Http.Uploader.Resumable
{
    /// <summary>
    /// The parts of the Cloud Storage resumable upload protocol read from responses: the session URL
    /// in Location, 308 for an unfinished upload with its committed "Range: bytes=0-N".
    /// </summary>
    internal static class ResumableUploadProtocol
    {
        private const int ResumeIncomplete = 308;

        public static bool IsResumeIncomplete(HttpResponseMessage response)
        {
            return (int)response.StatusCode == ResumeIncomplete;
        }

        /// <summary>
        /// 404 and 410 mean the session expired or was removed.
        /// </summary>
        public static bool IsSessionGone(HttpResponseMessage response)
        {
            return response.StatusCode == HttpStatusCode.NotFound || response.StatusCode == HttpStatusCode.Gone;
        }

        /// <summary>
        /// A relative Location is taken against the uri the session was opened at.
        /// </summary>
        public static bool TryGetSessionUri(HttpResponseMessage response, Uri requestUri, out Uri sessionUri)
        {
            sessionUri = null;
            var location = response.Headers.Location;
            if (location == null)
            {
                return false;
            }

            sessionUri = location.IsAbsoluteUri ? location : new Uri(requestUri, location);
            return true;
        }

        /// <summary>
        /// No Range header means nothing is committed yet (offset 0). "bytes=0-N" gives N + 1. Any
        /// other form cannot be resumed from and gives false.
        /// </summary>
        public static bool TryGetCommittedOffset(HttpResponseMessage response, out long offset)
        {
            offset = 0;
            if (!response.Headers.TryGetValues("Range", out var values))
            {
                return true;
            }

            var range = values.FirstOrDefault()?.Trim();
            const string prefix = "bytes=0-";
            if (range == null || !range.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (!long.TryParse(range.Substring(prefix.Length), out var lastByte) || lastByte < 0)
            {
                return false;
            }

            offset = lastByte + 1;
            return true;
        }
    }
}
