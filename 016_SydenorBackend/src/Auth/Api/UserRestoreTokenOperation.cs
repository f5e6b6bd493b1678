#nullable enable

using System;
using System.Net.Http;
using System.Threading;
using Sydenor.Backend.Auth.Api;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Settings;
using Sydenor.Http.Operation;

namespace Sydenor.Backend.Auth.Api
{
    /// <summary>
    /// Transitional only: calls the AUTH-PROVIDER BFF legacy restore endpoint
    /// (see LegacyRememberMeRestore).
    /// The endpoint is unauthenticated (no AuthorizationHeader) so an auth-expired client
    /// can still restore via its persistence token.
    /// </summary>
    public sealed class UserRestoreTokenOperation : BaseHttpApiOperation<UserRestoreApiResponse>
    {
        private const string RestoreTokenPath = "/auth/restore";

        public UserRestoreTokenOperation(string persistenceToken)
            : base(HttpMethod.Get,
                AppConfig.Services.BffTykApiUrl,
                RestoreTokenPath,
                HttpCompletionOption.ResponseContentRead,
                CancellationToken.None)
        {
            // The persistence token goes in the query string, since this GET request has no body.
            AppendQueryParam("token", persistenceToken);
        }

        /// <summary>
        /// The constructor always passes CancellationToken.None, so this request cannot be
        /// cancelled by the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<UserRestoreApiResponse?> SendDirectlyAsync(HttpClient client) =>
            await SendAsync(() => client.SendAsync(CreateRequest()));
    }
}
