using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Http;
using Sydenor.Http.Auth;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Http.RequestManager
{
    /// <summary>
    /// Provides extension of  BaseHttpApiOperation with authentication through OAuth IOAuthTokenContainer interface.
    /// </summary>
    /// <typeparam name="T">Type of result operation response.</typeparam>
    public class BaseAuthHttpApiOperation<T> : BaseHttpApiOperation<T>, IAuthApiGatewayOperation
    {
        private IOAuthTokenContainer oAuthTokenContainer;

        /// <summary>
        /// See parent BaseHttpApiOperation description.
        /// </summary>
        /// <param name="method">See parent documentation.</param>
        /// <param name="host">See parent documentation.</param>
        /// <param name="endpointPath">See parent documentation.</param>
        /// <param name="completionOption">See parent documentation.</param>
        /// <param name="retryPolicy">See parent documentation.</param>
        /// <param name="cancellationToken">See parent documentation.</param>
        protected BaseAuthHttpApiOperation(HttpMethod method, Uri host, string endpointPath, 
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, 
            IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default)
            : base(method, host, endpointPath, completionOption, retryPolicy, cancellationToken)
        {
            // Auth validators are registered once in the constructor, not per send.
            ValidationHandlerBuilder.WithAuthValidators(); // validations which is best done once
        }

        /// <summary>
        /// See parent IAuthApiGatewayOperation description.
        /// </summary>
        /// <param name="token">See parent IAuthApiGatewayOperation description.</param>
        public void SetAuthToken(IOAuthTokenContainer token)
        {
            oAuthTokenContainer = token;
        }

        /// <summary>
        /// See parent BaseHttpApiOperation description.
        /// </summary>
        /// <returns></returns>
        public override IHttpRequestOperation CreateOperation()
        {
            var op = base.CreateOperation();

            // Snapshot of the token at creation time; a later SetAuthToken affects only later
            // operations.
            op.TokenContainer = oAuthTokenContainer;
            
            return op;
        }

        /// <summary>
        /// Modification of parent BaseHttpApiOperation SendAsync for auth usage.
        /// </summary>
        /// <param name="requestManager">See parent documentation.</param>
        /// <param name="queueId">See parent documentation.</param>
        /// <returns></returns>
        public override async Task<T> SendAsync(IHttpRequestManager requestManager, QueueId queueId)
        {
            
            // I call the SendAsync method twice. The first call in a try block. 
            // If an OAuth2InvalidGrantException is caught, I invalidate the grant token and call SendAsync again.
             
            try
            {
                return await SendAsync(() =>
                    requestManager.AddOperation(this, queueId));
            }
            catch (OAuth2InvalidGrantException)
            {
                // Without a token container there is nothing to invalidate, so the error is
                // rethrown unchanged.
                if (oAuthTokenContainer == null)
                    throw;
                
                // invalid or refresh is invalid
                oAuthTokenContainer.InvalidateGrantToken();

                // Only one retry: a second OAuth2InvalidGrantException propagates to the caller.
                return await SendAsync(() =>
                    requestManager.AddOperation(this, queueId));

            }
        }

        /// <summary>
        /// See parent IAuthApiGatewayOperation description.
        /// </summary>
        /// <param name="token">See parent IAuthApiGatewayOperation description.</param>
        public void SetAuthHttpOperation(IOAuthTokenContainer token)
        {
            SetAuthToken(token);
        }

        /// <summary>
        /// Sets acceptable response languages. See more on https://developer.mozilla.org/en-US/docs/Web/HTTP/Headers/Accept-Language
        /// </summary>
        /// <param name="lang">I.e. "cs", "es-MX" (spanish for Mexico) </param>
        public void SetLangHeader(string lang)
        {
            // Headers are collected as deferred actions; each call adds another value, and an
            // unparseable lang is silently ignored by TryParseAdd.
            headersAddActions.Add(h => h.AcceptLanguage.TryParseAdd(lang));
        }

        /// <summary>
        /// Overrides UTC time.
        /// </summary>
        /// <param name="zone">New UTC time (between -12 - 14).</param>
        public void SetTimeZoneOffset(int? zone)
        {
            // Null adds nothing. Format gives "+2", "-5", "0"; the range is not validated.
            if(zone.HasValue)
                headersAddActions.Add(headers => headers.TryAddWithoutValidation("X-UtcOffsetHours", zone.Value.ToString("+#;-#;0")));
        }
    }
}
