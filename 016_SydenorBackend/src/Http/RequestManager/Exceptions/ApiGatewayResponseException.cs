using System;
using System.Net;

namespace Sydenor.Backend.Http.RequestManager.Exceptions
{
    /// <summary>
    /// Public exception which is thrown on any non success http call
    /// </summary>
    public class ApiGatewayResponseException : Exception
    {
        /// <summary>
        /// Http status code
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; }
        
        /// <summary>
        /// Raw string error content from response message
        /// </summary>
        public string RawResponseContent { get; }
        
        /// <summary>
        /// Create new exception injecting http status code, original raw response content and custom message
        /// </summary>
        /// <param name="message">Custom message</param>
        /// <param name="httpStatusCode">Http status code</param>
        /// <param name="rawResponseContent">Original raw response content of http call</param>
        /// <param name="innerException">Optional parent exception</param>
        public ApiGatewayResponseException(string message, HttpStatusCode httpStatusCode, string rawResponseContent = null, Exception innerException = null) : base(message, innerException)
        {
            this.HttpStatusCode = httpStatusCode;
            this.RawResponseContent = rawResponseContent;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // ToString shows the raw response body labelled as the message, and the numeric
            // status. For example, "ApiGatewayResponseException - Code: 500, Message: {...}".
            return $"{this.GetType().Name} - Code: {(int)this.HttpStatusCode}, Message: {RawResponseContent}";
        }
    }
}
