// Stand-in for the app's servers: the JSON and error conventions of the replies, as the app reads
// them. Bodies are the app's own contract types in PascalCase with enums as numbers; an error is
// {code, message} on a 401 (the token endpoint's shape) and {traceId, code, message} otherwise
// (the BFF's shape, read on 422 and 500).
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn
{
    public static class Replies
    {
        /// <summary>
        /// The key of HttpContext.Items that marks a request no area serves.
        /// </summary>
        public const string NotServed = "not-served";

        /// <summary>
        /// Names as the types write them, read in any case, numbers also from strings: the same
        /// options as the replies, for the seed files.
        /// </summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };

        public static IResult Ok(object value) => Results.Json(value, Json);

        public static IResult Error(HttpContext context, int status, string code, string message) =>
            status == StatusCodes.Status401Unauthorized
                ? Results.Json(new { code, message }, Json, statusCode: status)
                : Results.Json(new { traceId = context.TraceIdentifier, code, message }, Json, statusCode: status);

        /// <summary>
        /// The answer to a request that needs a signed-in user and carries no valid access token.
        /// </summary>
        public static IResult NotSignedIn(HttpContext context) =>
            Error(context, StatusCodes.Status401Unauthorized, "invalid_token", "Sign in first: no valid access token was sent.");

        /// <summary>
        /// The answer to a path no area serves; the request log marks it.
        /// </summary>
        public static IResult NotFound(HttpContext context)
        {
            context.Items[NotServed] = true;
            return Error(context, StatusCodes.Status404NotFound, "not_found",
                $"{context.Request.Method} {context.Request.Path} is not served.");
        }
    }
}
