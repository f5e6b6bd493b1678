/*
 * Carries the HTTP status together with the ErrorTraceResponse body that RestClient reads for 422
 * and 500 responses. Error is null when that body failed to deserialize.
 */
using SoldeTia.Bff.Model.Response;
using System.Net;

namespace SoldeTia.Bff.Client.Model.Exceptions
{
    public class BffApiErrorException : BffApiException
    {
        public BffApiErrorException(HttpStatusCode statusCode, ErrorTraceResponse error)
            : base(statusCode)
        {
            Error = error;
        }

        public ErrorTraceResponse Error { get; }
    }
}
