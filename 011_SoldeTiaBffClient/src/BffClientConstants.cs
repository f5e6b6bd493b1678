/*
 * Shared client constants: a UTC ISO 8601 timestamp format, the HTTP 422 status value, and the
 * JSON media type.
 */
using System.Net;

namespace SoldeTia.Bff.Client
{
    public static class BffClientConstants
    {
        public const string UtcTimeIso8601Format = "yyyy-MM-ddTHH:mm:ssZ";

        public const HttpStatusCode UnprocessableEntity = (HttpStatusCode)422;

        public const string AcceptJsonHeader = "application/json";
    }
}
