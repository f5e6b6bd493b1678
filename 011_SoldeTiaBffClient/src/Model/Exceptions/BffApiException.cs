/*
 * Records the HTTP status of a failed BFF response. The three constructors differ only in passing
 * a message and inner exception to BffException. RestClient throws it for non-success statuses
 * other than 422 and 500.
 */
using System;
using System.Net;

namespace SoldeTia.Bff.Client.Model.Exceptions
{
    public class BffApiException : BffException
    {
        public BffApiException(HttpStatusCode statusCode, string message, Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
        }

        public BffApiException(HttpStatusCode statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public BffApiException(HttpStatusCode statusCode)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; }
    }
}
