/*
 * Builds a single HTTP request from a method, URI, query parameters, header callbacks and an
 * optional body, sends it, checks the status, and parses the body into T. Callers first set query
 * parameters, body, JWT, timeout and headers on the instance. CreateRequest and CreateOperation
 * read that state only at send time, so it must be set before SendAsync. A send runs through
 * SendAsync(delegate), then SendInternalAsync (send, validate, log), then ParseResponseAsync and
 * ParseResponseData. The response is disposed once parsing ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.Auth.OAuth2;
using Sydenor.Backend.Http.RequestManager.ContentSetup;
using Sydenor.Backend.Http.RequestManager.Exceptions;
using Sydenor.Backend.Http.RequestManager.ValidationHandler;
using Sydenor.Backend.Settings;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Http.RequestManager {
	public abstract class BaseHttpApiOperation<T> : IHttpApiOperation {
		private static readonly ILogger Log = SydenorLogger.GetLogger();
		private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds( 30 );

		/// <summary>
		/// Debug logging needs both the logger's debug level and the configuration flag to be on.
		/// </summary>
		private static bool Debug => Log.IsDebugEnabled && AppConfig.DebugApiOperation;

		private const string QueryTemplate = "{0}={1}";

		private readonly HttpCompletionOption completionOption;
		/// <summary>
		/// Callbacks that CreateOperation applies to each new request's headers. Because this is a
		/// set, adding the same delegate instance twice keeps only one copy.
		/// </summary>
		protected readonly ISet<Func<HttpRequestHeaders, bool>> headersAddActions;

		private readonly HttpMethod method;
		private readonly Uri uri;
		/// <summary>
		/// Null means the request has no body. Each Set*Body call replaces whatever setup was there
		/// before.
		/// </summary>
		private IApiGatewayOperationContentSetup contentSetup;

		protected CancellationToken CancellationToken;

		/// <summary>
		/// Passes a null retry policy, so the constructor below installs the default one.
		/// </summary>
		protected BaseHttpApiOperation( HttpMethod method, Uri endpointHost, string endpointPath, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
			CancellationToken cancellationToken = default ) : this( method, endpointHost, endpointPath, completionOption, null, cancellationToken ) { }

		protected BaseHttpApiOperation( HttpMethod method, Uri endpointHost, string endpointPath, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
			IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default ) :
			this( method, HttpUtils.CreateEndpointUri( endpointHost, endpointPath ), completionOption, retryPolicy, cancellationToken ) { }

		protected BaseHttpApiOperation( HttpMethod method, Uri uri, HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
			IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default ) {
			this.method = method;
			this.uri = uri;
			this.completionOption = completionOption;
			// Without a supplied policy, a default one with a constant delay is built, so
			// RetryPolicy is never null.
			RetryPolicy = retryPolicy ?? new RetryHttpRequestAsyncPolicy.Builder().WithConstDelay( 1 ).Build();
			CancellationToken = cancellationToken;

			QueryParams = new List<KeyValuePair<string, string>>();
			// New operations send an Accept header for JSON unless a caller turns this off.
			AcceptJsonAsResponse = true;

			headersAddActions = new HashSet<Func<HttpRequestHeaders, bool>>();

			ValidationHandlerBuilder = new HttpOperationValidationHandlerBuilder();
		}

		/// <summary>
		/// Returns a fresh builder on each call, so editing it never changes the stored uri.
		/// </summary>
		protected UriBuilder GetUriBuilder() => new UriBuilder( uri );

		public TimeSpan? Timeout { get; set; }

		public string JwtToken { get; set; }

		public bool AcceptJsonAsResponse { get; set; }

		public ApiOperationResponseMetadata ResponseMetadata { get; protected set; }
		public List<KeyValuePair<string, string>> QueryParams { get; }
		protected HttpOperationValidationHandlerBuilder ValidationHandlerBuilder { get; }

		/// <summary>
		/// Only the name is checked. A null value is stored as given, and duplicate names are kept
		/// in insertion order.
		/// </summary>
		public void AppendQueryParam( string paramName, string paramValue ) {
			if ( string.IsNullOrEmpty( paramName ) ) {
				throw new ArgumentNullException( nameof( paramName ) );
			}

			QueryParams.Add( new KeyValuePair<string, string>( paramName, paramValue ) );
		}

		/// <summary>
		/// The "o" round-trip format with the invariant culture keeps the output the same whatever
		/// the thread culture. A null value stays null.
		/// </summary>
		public void AppendQueryParam( string paramName, DateTime? paramValue )
			=> AppendQueryParam( paramName, paramValue?.ToString( "o", System.Globalization.CultureInfo.InvariantCulture ) );

		public void AppendQueryParam( string paramName, int? paramValue )
			=> AppendQueryParam( paramName, paramValue?.ToString( System.Globalization.CultureInfo.InvariantCulture ) );

		public void AppendQueryParam( string paramName, long? paramValue )
			=> AppendQueryParam( paramName, paramValue?.ToString( System.Globalization.CultureInfo.InvariantCulture ) );

		/// <summary>
		/// When customParams is null, JsonUtils serializes with its own default settings.
		/// </summary>
		public void SetJsonBody( object body, JsonSerializerOptions customParams = null ) {
			var jsonBody = customParams == null ? JsonUtils.ToJSON( body ) : JsonUtils.ToJSON( body, customParams );
			SetJsonBody( jsonBody );
		}

		/// <summary>
		/// The payload is written as a JSON string value, so quotes and backslashes inside it are
		/// escaped.
		/// </summary>
		public void SetJsonPayloadBody( string payload ) {
			// A null payload becomes {"payload": ""}.
			var jsonBody = @"{""payload"": " + JsonSerializer.Serialize( payload ?? string.Empty ) + "}";
			SetJsonBody( jsonBody );
		}

		public void SetJsonBody( string jsonString )
			=> SetStringBody( jsonString, "application/json", Encoding.UTF8 );

		public void SetJsonBodyNoCharset( string jsonString ) {
			SetStringBody( jsonString, "application/json", null );
		}

		public void SetGzippedJsonBody( string jsonString ) {
			contentSetup = new GzipCompressedStringContentSetup( jsonString, "application/json" );
		}

		public void SetMultipartFormDataBody( IApiGatewayOperationContentSetup newContentSetup ) {
			contentSetup = newContentSetup ?? throw new ArgumentNullException( nameof( newContentSetup ) );
		}

		public void SetByteArrayBody( OperationByteArrayContentSetup newContentSetup ) {
			contentSetup = newContentSetup ?? throw new ArgumentNullException( nameof( newContentSetup ) );
		}

		public void SetStringBody( string stringValue, string mediaType, Encoding encoding ) {
			contentSetup = new ApiGatewayOperationStringContentSetup( stringValue, encoding, mediaType );
		}

		/// <summary>
		/// Reuses the query-string encoding, so [("a","1"),("b","2")] becomes the body a=1&amp;b=2.
		/// </summary>
		public void SetUrlFormBody( List<KeyValuePair<string, string>> qParams ) =>
			SetStringBody( ConvertToQueryString( qParams ), "application/x-www-form-urlencoded", Encoding.UTF8 );

		/// <summary>
		/// A null response is reported as a 404 error. Otherwise a validator chosen by the status
		/// code decides whether the response passes.
		/// </summary>
		private async Task ValidateResponse( HttpResponseMessage response ) {
			if ( response == null ) {
				throw new ApiGatewayResponseException( "Request return empty response", HttpStatusCode.NotFound );
			}

			await ValidationHandlerBuilder.Build( response.StatusCode ).ValidateResponseAsync( response, CancellationToken );
		}

		/// <summary>
		/// Returns the validated response without disposing it, so the caller owns it. Network,
		/// cancellation and timeout exceptions are only logged and rethrown. Every other failure,
		/// including validation errors, disposes any response received before rethrowing. The catch
		/// blocks go from specific to general, so the final Exception block only sees what the
		/// earlier ones miss.
		/// </summary>
		private async Task<HttpResponseMessage> SendInternalAsync( Func<Task<HttpResponseMessage>> sendTaskCreateFnc ) {
			HttpResponseMessage response = null;

			try {
				if ( Debug ) {
					Log.Debug( "Requesting API: {RequestId}", GetRequestId() );
				}

				response = await sendTaskCreateFnc();

				await ValidateResponse( response );

				if ( Debug ) {
					Log.Debug( "API: {RequestId} response: [{StatusCode}]", GetRequestId(), response.StatusCode );
				}

				return response;
			} catch ( HttpRequestException e ) {
				if ( Debug ) {
					Log.Debug( e, "API: {RequestId} network disconnected error: {Message}", GetRequestId(), e.Message );
				}

				throw;
			} catch ( OperationCanceledException e ) {
				if ( Debug ) {
					Log.Debug( e, "API: {RequestId} operation cancelled", GetRequestId() );
				}

				throw;
			} catch ( TimeoutException e ) {
				Log.Warn( e, "API: {RequestId} operation timeout", GetRequestId() );

				throw;
			} catch ( ApiGatewayValidationException e ) {
				Log.Warn( e, "API: {RequestId} response with validation error: {Error} and message: {Message}", GetRequestId(), e.Error, e.Message );
				response?.Dispose();

				throw;
			} catch ( ApiGatewayResponseException e ) {
				Log.Warn( e, "API: {RequestId} response validation error: {Message} - [Code: {StatusCode}, Detail: {Detail}]", GetRequestId(), e.Message, (int) e.HttpStatusCode,
					e.RawResponseContent );
				response?.Dispose();

				throw;
			} catch ( OAuth2InvalidClientException oe ) {
				Log.Warn( oe, "API: {RequestId} invalid client: {Message}", GetRequestId(), oe.Message );
				response?.Dispose();

				throw;
			} catch ( OAuth2InvalidGrantException oe ) {
				Log.Warn( oe, "API: {RequestId} invalid grant: {Message}", GetRequestId(), oe.Message );
				response?.Dispose();

				throw;
			} catch ( Exception e ) {
				Log.Warn( e, "API: {RequestId} unknown error: {Message}", GetRequestId(), e.Message );
				response?.Dispose();

				throw;
			}
		}

		/// <summary>
		/// Encodes each key and value separately and joins the pairs as key=value separated by
		/// &amp;.
		/// </summary>
		protected string ConvertToQueryString( IList<KeyValuePair<string, string>> queryParams ) {
			var sq = queryParams.Select( q => string.Format( QueryTemplate, HttpUtils.UrlEncode( q.Key ), HttpUtils.UrlEncode( q.Value ) ) ).ToArray();

			return string.Join( "&", sq );
		}

		/// <summary>
		/// With no query parameters, the stored uri is returned unchanged. Otherwise the built
		/// query replaces any query already on it.
		/// </summary>
		private Uri GetFullUri() {
			if ( QueryParams != null && QueryParams.Any() ) {
				var ub = GetUriBuilder();
				ub.Query = $"?{string.Join( "&", new[] {
					ConvertToQueryString( QueryParams )
				} )}";

				return ub.Uri;
			}

			return uri;
		}

		/// <summary>
		/// Builds a new message on every call, with new content from contentSetup. An
		/// HttpRequestMessage can only be sent once, so each retry needs its own. The timeout falls
		/// back to 30 seconds.
		/// </summary>
		protected HttpRequestMessage CreateRequest() {
			var httpRequestMessage = new HttpRequestMessage( method, GetFullUri() );

			if ( AcceptJsonAsResponse ) {
				httpRequestMessage.AddRequestMessageHeaderAcceptJson();
			}

			httpRequestMessage.SetTimeout( Timeout ?? DefaultTimeout );

			if ( contentSetup != null ) {
				httpRequestMessage.Content = contentSetup.CreateHttpContent();
			}

			if ( JwtToken != null ) {
				httpRequestMessage.SetJwtToken( JwtToken );
			}

			return httpRequestMessage;
		}

		public IRetryHttpRequestAsyncPolicy RetryPolicy { get; }

		/// <summary>
		/// Only the first token other than None is kept; later calls are ignored. A token passed to
		/// the constructor therefore wins over ones set later by a request manager.
		/// </summary>
		public void SetCancellationToken( CancellationToken ct ) {
			if ( CancellationToken == CancellationToken.None ) {
				CancellationToken = ct;
			}
		}

		/// <summary>
		/// Builds a fresh request and then runs every header callback on it. A callback that
		/// returns false does not stop the others.
		/// </summary>
		public virtual IHttpRequestOperation CreateOperation() {
			var op = new HttpRequestOperation( CreateRequest(), completionOption, CancellationToken );

			AddAllHeaders( op );

			return op;
		}

		protected void AddAllHeaders( IHttpRequestOperation op ) =>
			headersAddActions.ForEach( h => { op.TryAddHeader( h ); } );

		/// <summary>
		/// Hands this operation to the manager's queue and waits for the response the manager
		/// returns.
		/// </summary>
		public virtual async Task<T> SendAsync( IHttpRequestManager requestManager, QueueId queueId ) =>
			await SendAsync( () => requestManager.AddOperation( this, queueId ) );

		/// <summary>
		/// Retries only when RetryPolicy.IsNeed. Each attempt calls CreateOperation, so every try
		/// sends a new request message. The attempt ignores the token the policy passes in and uses
		/// the instance CancellationToken.
		/// </summary>
		public async Task<T> SendAsync( HttpClient client ) => await SendAsync( () => RetryPolicy.IsNeed ?
			RetryPolicy.SendRequest( async token => await CreateOperation().SendAsync( client ), CancellationToken ) : CreateOperation().SendAsync( client ) );

		/// <summary>
		/// Any parse failure is logged and wrapped in ApiGatewayResponseException carrying the
		/// response's status code. The finally block disposes the response on both success and
		/// failure, so the parsed T must not depend on the response staying open.
		/// </summary>
		protected async Task<T> SendAsync( Func<Task<HttpResponseMessage>> sendTaskCreateFnc ) {
			var response = await SendInternalAsync( sendTaskCreateFnc );

			try {
				var body = await ParseResponseAsync( response );

				return body;
			} catch ( Exception e ) {
				Log.Error( e, "Cannot be parsed response for request: {RequestId}, cause : {Message}", GetRequestId(), e.Message );

				throw new ApiGatewayResponseException( $"Cannot be parsed response for request: {GetRequestId()}, cause : {e.Message}", response.StatusCode, innerException: e );
			} finally {
				response?.Dispose();
			}
		}

		/// <summary>
		/// The ETag is recorded for any non-null response. LastModified and ContentSize are
		/// recorded only when there is content and the status is not 204. A null response, null
		/// content or a 204 returns default(T). A JSON error is rethrown with the raw body in its
		/// message, and SendAsync then wraps it again.
		/// </summary>
		protected virtual async Task<T> ParseResponseAsync( HttpResponseMessage response ) {
			if ( response != null ) {
				ResponseMetadata = new ApiOperationResponseMetadata() {
					ETag = response.Headers?.ETag?.Tag
				};

				if ( response.Content != null && response.StatusCode != HttpStatusCode.NoContent ) {
					ResponseMetadata.LastModified = response.Content.Headers?.LastModified;
					ResponseMetadata.ContentSize = response.Content.Headers?.ContentLength;

					var jsonData = await response.Content.ReadAsStringAsync();

					try {
						return ParseResponseData( jsonData );
					} catch ( JsonException e ) {
						throw new Exception( $"Error deserializing JSON: {e.Message} in {jsonData}" );
					}
				}
			}

			return default;
		}

		protected virtual T ParseResponseData( string jsonData ) =>
			JsonUtils.ToObject<T>( jsonData );

		/// <summary>
		/// Built from the base uri, so query parameters do not appear in log identifiers.
		/// </summary>
		public string GetRequestId() => $"{method} {uri}";
	}
}
