using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Settings;
using Sydenor.Http;
using Sydenor.Http.Auth;
using Sydenor.Http.Core;
using Sydenor.Http.Operation;
using Sydenor.Http.Retry;

namespace Sydenor.Backend.Http.RequestManager
{
    [Obsolete("Should be removed with removal of old activity upload. Do NOT use it for new features!")]
	public abstract class BaseApiGatewayOperation<T> : BaseHttpApiOperation<T>
	{
		/// <summary>
		/// Requests go to the API gateway base URL, with the gateway response validator added.
		/// </summary>
		protected BaseApiGatewayOperation(HttpMethod method, string endpointPath, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, IRetryHttpRequestAsyncPolicy? retryPolicy = null, CancellationToken cancellationToken = default) : base(method, AppConfig.ApiGatewayUrl, endpointPath, completionOption, retryPolicy, cancellationToken)
		{
			ValidationHandlerBuilder.WithApiGatewayValidator();
		}
	}

    [Obsolete("Should be removed with removal of old activity upload. Do NOT use it for new features!")]
	public class BaseAuthApiGatewayOperation<T> : BaseApiGatewayOperation<T>, IAuthApiGatewayOperation
	{
		private IOAuthTokenContainer? oAuthTokenContainer;

		protected BaseAuthApiGatewayOperation(HttpMethod method, string endpointPath, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead, IRetryHttpRequestAsyncPolicy? retryPolicy = null, CancellationToken cancellationToken = default) : base(method, endpointPath, completionOption, retryPolicy, cancellationToken)
		{
			ValidationHandlerBuilder.WithAuthValidators();
		}
		
		protected BaseAuthApiGatewayOperation(HttpMethod method, string endpointPath, CancellationToken cancellationToken = default) : this(method, endpointPath, HttpCompletionOption.ResponseContentRead, null, cancellationToken)
		{
		}

		public void SetAuthToken(IOAuthTokenContainer token)
		{
			oAuthTokenContainer = token;
		}
		
		/// <summary>
		/// The current token container is copied into every operation, so SetAuthToken must precede
		/// sending.
		/// </summary>
		public override IHttpRequestOperation CreateOperation()
		{
			var operation = base.CreateOperation();
			operation.TokenContainer = oAuthTokenContainer;
			return operation;
		}
		
		/// <summary>
		/// On an invalid grant the token is invalidated and the request retried once; a second
		/// failure propagates.
		/// </summary>
		public override async Task<T> SendAsync(IHttpRequestManager requestManager, QueueId queueId)
		{
			try
			{
				return await SendAsync(() => requestManager.AddOperation(this, queueId));
			}
			catch (OAuth2InvalidGrantException)
			{
				// Without a token container there is nothing to refresh, so the exception is
				// rethrown.
				if (oAuthTokenContainer is null) throw;
				oAuthTokenContainer.InvalidateGrantToken();
				return await SendAsync(() => requestManager.AddOperation(this, queueId));
			}
		}

		public void SetAuthHttpOperation(IOAuthTokenContainer token)
		{
			SetAuthToken(token);
		}

		public void SetLangHeader(string lang)
		{
			// Invalid language values are ignored rather than throwing.
			headersAddActions.Add(h => h.AcceptLanguage.TryParseAdd(lang));
		}

		/// <summary>
		/// Null adds no header; 2 is sent as "+2", -3 as "-3", 0 as "0".
		/// </summary>
		public void SetTimeZoneOffset(int? zone)
		{
			if(zone != null)
				headersAddActions.Add(headers => headers.TryAddWithoutValidation("X-UtcOffsetHours", zone.Value.ToString("+#;-#;0")));
		}
		
	}
}
