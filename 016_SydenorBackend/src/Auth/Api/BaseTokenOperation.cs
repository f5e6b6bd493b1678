/*
 * Posts a grant request to the BFF's /oauth/token endpoint and turns the JSON reply into an
 * OAuth2Token. Subclasses differ only in which body the IOauthTokenOperationDataFactory builds:
 * refresh token, username and password, or custom token. The base constructor serialises that body
 * as JSON and adds auth validators. A reply that is not 200 with content, or that lacks a Bearer
 * type, an access token or a refresh token, yields null rather than an exception.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Auth.Model;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Settings;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Exceptions;
using Sydenor.Http.Operation;
using PeldaRia.Logging;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Auth.Api
{
    public abstract class BaseTokenOperation : BaseHttpApiOperation<OAuth2Token>
    {
        private const string AccessTokenUri = "/oauth/token";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        protected BaseTokenOperation(OauthTokenOperationData operationData, CancellationToken cancellationToken = default)
            : base(HttpMethod.Post, AppConfig.Services.BffTykApiUrl, AccessTokenUri,
                HttpCompletionOption.ResponseContentRead, cancellationToken)
        {
            SetJsonBody(operationData);
            AcceptJsonAsResponse = true;
            ValidationHandlerBuilder.WithAuthValidators();
        }

        /// <summary>
        /// The request message is built inside the delegate, at the moment SendAsync invokes it,
        /// and is sent through the caller's HttpClient.
        /// </summary>
        public async Task<OAuth2Token?> SendDirectlyAsync(HttpClient client) =>
            await SendAsync(() => client.SendAsync(CreateRequest()));

        protected override OAuth2Token? ParseResponseData(string jsonData)
        {
            var response = jsonData.ToObject<OAuthTokenApiResponse>();

            var tokenType = response.TokenType;
            // Compared case-insensitively, so "bearer" is accepted; a missing token_type fails the
            // comparison and yields null.
            if (!("Bearer".Equals(tokenType, StringComparison.OrdinalIgnoreCase)))
            {
                Log.Warn("API: {RequestId} unknown {ParamName}: {Value}", GetRequestId(), "token_type", tokenType);
                return null;
            }

            if (string.IsNullOrEmpty(response.AccessToken))
            {
                Log.Warn("API: {RequestId} no access_token returned", GetRequestId());
                return null;
            }

            // A refresh token is required on every grant, including refresh, so a reply carrying
            // only an access token counts as a failure.
            if (string.IsNullOrEmpty(response.RefreshToken))
            {
                Log.Warn("API: {RequestId} no refresh_token returned", GetRequestId());
                return null;
            }

            return new OAuth2Token(response);
        }

        protected override async Task<OAuth2Token?> ParseResponseAsync(HttpResponseMessage response)
        {
            // Any other status, 204 or 201 included, returns null without reading the body.
            if (response.StatusCode != HttpStatusCode.OK || response.Content == null)
            {
                Log.Warn(
                    "API: {RequestId} request failed: Status:{StatusCode} Reason:{ReasonPhrase} ContentNull:{ContentNull}",
                    GetRequestId(), response.StatusCode, response.ReasonPhrase, response.Content == null);
                return null;
            }

            return await base.ParseResponseAsync(response);
        }
    }

    public sealed class RefreshAccessTokenOperation : BaseTokenOperation
    {
        public RefreshAccessTokenOperation(string refreshToken, IOauthTokenOperationDataFactory dataFactory, CancellationToken cancellationToken = default)
            : base(dataFactory.CreateRefreshAccessTokenOperationData(refreshToken), cancellationToken)
        { }
    }

    public sealed class GetAccessTokenOperation : BaseTokenOperation
    {
        public GetAccessTokenOperation(string username, string password, IOauthTokenOperationDataFactory dataFactory, CancellationToken cancellationToken = default)
            : base(dataFactory.CreateGetAccessTokenOperationData(username, password), cancellationToken)
        { }
    }
}
