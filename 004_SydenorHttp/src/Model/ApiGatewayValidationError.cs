/*
 * Immutable pair of a validation error code and its message.
 */
namespace Sydenor.Http.Model
{
    public class ApiGatewayValidationError
    {
        public string Code { get; }
        public string Message { get; }

        public ApiGatewayValidationError(string code = null, string message = null)
        {
            Code = code;
            Message = message;
        }

        /// <summary>
        /// Valid only when Code has at least one character; Message plays no part, so ("", "text")
        /// is invalid.
        /// </summary>
        public bool IsValid => Code != null && Code.Length > 0;

        public override string ToString()
        {
            return $"Code: {Code}, Message: {Message}";
        }
    }
}
