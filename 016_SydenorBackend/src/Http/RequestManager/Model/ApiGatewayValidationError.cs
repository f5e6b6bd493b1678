namespace Sydenor.Backend.Http.RequestManager.Model
{
    /// <summary>
    /// Model for basic ApiGatewayValidationError.
    /// </summary>
    public class ApiGatewayValidationError
    {
        /// <summary>
        /// Error code.
        /// </summary>
        public string Code { get; }
        
        /// <summary>
        /// Message of error.
        /// </summary>
        public string Message { get; }
        
        /// <summary>
        /// Creates new instance of <see cref="ApiGatewayValidationError"/>.
        /// </summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Message of error.</param>
        public ApiGatewayValidationError(string code = null, string message = null)
        {
            this.Code = code;
            this.Message = message;
        }
        
        /// <summary>
        /// Is object valid (error code is not null or empty).
        /// </summary>
        public bool IsValid =>
            !string.IsNullOrEmpty(this.Code);
        
        /// <inheritdoc />
        public override string ToString() => $"Code: {this.Code}, Message: {this.Message}";
    }
}
