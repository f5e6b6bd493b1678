/*
 * Builds a GET request to the is-email-available path on the BffTykApiUrl base, with the caller's
 * retry policy, typed to UserEmailCheckApiResponse.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using NLog;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Settings;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Auth.Api {
    public class CheckUserEmailApiOperation : BaseHttpApiOperation<UserEmailCheckApiResponse>
    {
        private const string UriPath = "/checks/is-email-available";

        public CheckUserEmailApiOperation(string email, IRetryHttpRequestAsyncPolicy retryPolicy)
            : base(HttpMethod.Get, AppConfig.Services.BffTykApiUrl, UriPath, HttpCompletionOption.ResponseContentRead, retryPolicy)
        {
            // The email to check travels as the query parameter named email.
            AppendQueryParam("email", email);
        }
    }
}
