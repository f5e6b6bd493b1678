using System;
using System.Net;
using Sydenor.Backend.Http.RequestManager.Model;

namespace Sydenor.Backend.Http.RequestManager.Exceptions
{
    /// <summary>
    /// Public exception which is thrown on expected http error (returns <see cref="ApiGatewayValidationError"/>)
    /// </summary>
    public class ApiGatewayValidationException : ApiGatewayResponseException
    {
        /// <summary>
        /// Deserialized error
        /// </summary>
        public ApiGatewayValidationError Error { get; }
        
        /// <summary>
        /// Create new exception injecting parsed error response, http status code, original raw response content and custom message
        /// </summary>
        /// <param name="httpStatusCode">Http status code</param>
        /// <param name="apiGatewayValidationError">Deserialized error</param>
        /// <param name="message">Custom message</param>
        /// <param name="rawResponseContent">Original raw response content of http call</param>
        /// <param name="innerException">Optional parent exception</param>
        public ApiGatewayValidationException(HttpStatusCode httpStatusCode, 
            ApiGatewayValidationError apiGatewayValidationError, 
            string message = null,
            string rawResponseContent = null, 
            Exception innerException = null): 
            base(message, httpStatusCode, rawResponseContent, innerException)
        {
            // Error may be null when a caller passes null. Both validators here that throw this
            // exception pass a non-null value.
            this.Error = apiGatewayValidationError;
        }
    }
}
