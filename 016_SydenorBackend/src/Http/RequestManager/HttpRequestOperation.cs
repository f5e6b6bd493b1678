/*
 * Sends one prepared HttpRequestMessage through a caller-supplied HttpClient. Before sending, it
 * sets a bearer token fetched from TokenContainer, if one is set. After the send, it disposes the
 * request, awaits ResponseDelegate and returns the response. The request is disposed on both
 * success and failure, so an instance can be sent only once, and retries need a new operation.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Auth;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Http.RequestManager {
	public class HttpRequestOperation : IHttpRequestOperation, IRequestOperation {
		private readonly HttpCompletionOption completionOption;

		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private static bool Debug => Log.IsDebugEnabled && AppConfig.DebugLog.DebugWebRequestManagerOperations;

		public HttpRequestOperation( HttpRequestMessage requestMessage, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
			CancellationToken cancellationToken = default ) {
			RequestMessage = requestMessage;
			this.completionOption = completionOption;
			CancellationToken = cancellationToken;
		}

		protected HttpCompletionOption CompletionOption => completionOption;

		public IOAuthTokenContainer TokenContainer { get; set; }

		public CancellationToken CancellationToken { get; }
		public HttpRequestMessage RequestMessage { get; }
		public Uri RequestUri => RequestMessage.RequestUri;
		public bool IsCancelled => CancellationToken.IsCancellationRequested;
		public Func<HttpResponseMessage, Task> ResponseDelegate { get; set; }

		/// <summary>
		/// The access token is fetched on each send, so the token is read right before the request
		/// goes out. If the send or the response delegate throws, the catch disposes the request
		/// again, which Dispose tolerates, and rethrows.
		/// </summary>
		public virtual async Task<HttpResponseMessage> SendAsync( HttpClient httpClient ) {
			try {
				if ( TokenContainer != null ) {
					RequestMessage.SetJwtToken( await TokenContainer.GetAccessTokenAsync() );
				}

				if ( AppConfig.LogHttpRequests ) {
					RequestMessage.LogAsRawString();
				}

				if ( Debug ) {
					Log.Debug( "HTTP request debug - INNER START [Request: {RequestId}]", GetRequestId() );
				}
				
				var response = await httpClient.SendAsync( RequestMessage, completionOption, CancellationToken );
				
				if ( Debug ) {
					Log.Debug( "HTTP request debug - INNER FINISH [Request: {RequestId}]", GetRequestId() );
				}
				
				RequestMessage?.Dispose();
				
				if ( Debug ) {
					Log.Debug( "HTTP request debug - INNER AFTER DISPOSE [Request: {RequestId}]", GetRequestId() );
				}
				
				if ( ResponseDelegate != null ) {
					await ResponseDelegate( response );
				}
				
				if ( Debug ) {
					Log.Debug( "HTTP request debug - INNER ON RESPONSE DELEGATE [Request: {RequestId}]", GetRequestId() );
				}
				
				return response;
			} catch {
				RequestMessage?.Dispose();

				throw;
			}
		}

		public HttpMethod HttpMethod => RequestMessage.Method;

		/// <summary>
		/// A null callback returns false. Otherwise the callback's own result is returned.
		/// </summary>
		public bool TryAddHeader( Func<HttpRequestHeaders, bool> addAction ) => addAction?.Invoke( RequestMessage.Headers ) ?? false;
		

		/// <summary>
		/// Reads Method and RequestUri, so it keeps working for logging after SendAsync has
		/// disposed the message.
		/// </summary>
		public string GetRequestId() => $"{RequestMessage.Method} {RequestMessage.RequestUri}";
	}
}
