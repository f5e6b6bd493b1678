/*
 * Exception carrying the HTTP status code and raw response body of a failed API gateway call, with
 * a compact ToString.
 */
using System;
using System.Net;

namespace Sydenor.Http.Exceptions
{
    public class ApiGatewayResponseException : Exception
    {
        public HttpStatusCode HttpStatusCode { get; }
        public string RawResponseContent { get; }

        public ApiGatewayResponseException(string message, HttpStatusCode httpStatusCode,
            string rawResponseContent = null, Exception innerException = null) : base(message, innerException)
        {
            HttpStatusCode = httpStatusCode;
            RawResponseContent = rawResponseContent;
        }

        public override string ToString()
        {
            // Prints RawResponseContent rather than Message and omits the stack trace. For
            // example, a 502 prints as "ApiGatewayResponseException - Code: 502, Message: "
            // followed by the body.
            return $"{GetType().Name} - Code: {(int)HttpStatusCode}, Message: {RawResponseContent}";
        }
    }
}
