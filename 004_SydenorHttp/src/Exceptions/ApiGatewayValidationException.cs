/*
 * Response exception that also carries a structured validation error, passing the status code and
 * raw body to the base type.
 */
using System;
using System.Net;
using Sydenor.Http.Model;

namespace Sydenor.Http.Exceptions
{
    public class ApiGatewayValidationException : ApiGatewayResponseException
    {
        public ApiGatewayValidationError Error { get; }

        public ApiGatewayValidationException(HttpStatusCode httpStatusCode,
            ApiGatewayValidationError apiGatewayValidationError,
            string message = null, string rawResponseContent = null, Exception innerException = null) : base(message,
            httpStatusCode, rawResponseContent, innerException)
        {
            // The inherited ToString does not print Error, so logs must read it separately.
            Error = apiGatewayValidationError;
        }
    }
}
