/*
 * Builds, sends, validates and parses one HTTP API call whose JSON response becomes a T. Callers
 * configure the instance first (query parameters, body, timeout, token, headers), then call a
 * SendAsync overload. Each overload ends in SendAsync(Func), which sends, validates through the
 * validation handler, parses with ParseResponseAsync and disposes the response. CreateRequest and
 * CreateOperation build a fresh message and fresh content on every call, so a retry policy can
 * send again after an earlier attempt disposed its message. Body setup, query list and header
 * actions are instance state shared by all sends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Sydenor.Http.Auth.Exceptions;
using Sydenor.Http.Core;
using Sydenor.Http.Exceptions;
using Sydenor.Http.Operation.ContentSetup;
using Sydenor.Http.Retry;
using Sydenor.Http.ValidationHandler;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Http.Operation
{
    public abstract class BaseHttpApiOperation<T> : IHttpApiOperation
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Applied in CreateRequest whenever Timeout is left null.
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        private readonly HttpCompletionOption completionOption;

        private readonly HttpMethod method;
        private readonly Uri uri;

        /// <summary>
        /// Format for one encoded name=value pair in ConvertToQueryString.
        /// </summary>
        private const string QueryTemplate = "{0}={1}";
        /// <summary>
        /// AddAllHeaders runs these against every created request; as a set, the same delegate
        /// instance added twice is applied once.
        /// </summary>
        protected readonly ISet<Func<HttpRequestHeaders, bool>> headersAddActions;
        /// <summary>
        /// The single body source: every Set...Body call replaces it, so the last call wins, and
        /// null means the request has no content.
        /// </summary>
        private IApiGatewayOperationContentSetup contentSetup;

        /// <summary>
        /// Passed to each created operation and to the retry policy; SetCancellationToken only
        /// replaces it while it is still None.
        /// </summary>
        protected CancellationToken CancellationToken;

        protected BaseHttpApiOperation(HttpMethod method, Uri endpointHost, string endpointPath,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            CancellationToken cancellationToken = default)
            : this(method, endpointHost, endpointPath, completionOption, null, cancellationToken)
        {
        }

        /// <summary>
        /// Combines host and path into one endpoint URI, then defers to the main constructor.
        /// </summary>
        protected BaseHttpApiOperation(HttpMethod method, Uri endpointHost, string endpointPath,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default)
            : this(
                method, HttpUtils.CreateEndpointUri(endpointHost, endpointPath),
                completionOption, retryPolicy, cancellationToken)
        {
        }

        protected BaseHttpApiOperation(HttpMethod method, Uri uri,
            HttpCompletionOption completionOption = HttpCompletionOption.ResponseContentRead,
            IRetryHttpRequestAsyncPolicy retryPolicy = null, CancellationToken cancellationToken = default)
        {
            this.method = method;
            this.uri = uri;
            this.completionOption = completionOption;

            // Without a supplied policy a constant-delay policy is built, so RetryPolicy is never
            // null.
            RetryPolicy = retryPolicy ?? new RetryHttpRequestAsyncPolicy.Builder()
                .WithConstDelay(1, 0)
                .Build();

            CancellationToken = cancellationToken;

            QueryParams = new List<KeyValuePair<string, string>>();
            // The JSON Accept header is on by default; clear AcceptJsonAsResponse for other
            // response types.
            AcceptJsonAsResponse = true;
            headersAddActions = new HashSet<Func<HttpRequestHeaders, bool>>();

            ValidationHandlerBuilder = new HttpOperationValidationHandlerBuilder();
        }

        /// <summary>
        /// Returns a new builder on each call, so edits never touch the stored endpoint URI.
        /// </summary>
        protected UriBuilder GetUriBuilder()
        {
            return new UriBuilder(uri);
        }

        public TimeSpan? Timeout { get; set; }
        public string JwtToken { get; set; }

        public bool AcceptJsonAsResponse { get; set; }
        public ApiOperationResponseMetadata ResponseMetadata { get; protected set; }

        public List<KeyValuePair<string, string>> QueryParams { get; }

        protected HttpOperationValidationHandlerBuilder ValidationHandlerBuilder { get; }

        public void AppendQueryParam(string paramName, string paramValue)
        {
            // An empty name is rejected as well as null, both with ArgumentNullException. The
            // value may be null, and repeated names are kept in order.
            if (string.IsNullOrEmpty(paramName))
            {
                throw new ArgumentNullException(nameof(paramName));
            }

            QueryParams.Add(new KeyValuePair<string, string>(paramName, paramValue));
        }

        public void AppendQueryParam(string paramName, DateTime? paramValue)
        {
            // "o" is the round-trip format, so the text keeps full precision and the DateTimeKind
            // marker; a null value passes through as null.
            AppendQueryParam(paramName,
                paramValue == null ? null : paramValue.Value.ToString("o", CultureInfo.InvariantCulture)); //O format ISO 8601
        }

        public void AppendQueryParam(string paramName, int? paramValue)
        {
            // Invariant culture keeps culture-specific signs out of the text, so -1234 always
            // becomes "-1234".
            AppendQueryParam(paramName, paramValue == null ? null : paramValue.Value.ToString(CultureInfo.InvariantCulture));
        }

        public void AppendQueryParam(string paramName, long? paramValue)
        {
            AppendQueryParam(paramName, paramValue == null ? null : paramValue.Value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetJsonBody(object body, System.Text.Json.JsonSerializerOptions customParams = null)
        {
            var jsonString = customParams == null ? JsonUtils.ToJSON(body) : JsonUtils.ToJSON(body, customParams);
            SetJsonBody(jsonString);
        }

        public void SetJsonBody(string jsonString)
        {
            SetStringBody(jsonString, "application/json", System.Text.Encoding.UTF8);
        }

        public void SetJsonBodyNoCharset(string jsonString)
        {
            // A null encoding makes the content setup send Content-Type without a charset
            // parameter.
            SetStringBody(jsonString, "application/json", null);
        }

        public void SetGzippedJsonBody(string jsonString)
        {
            // Compression happens here, once. Every request created afterwards reuses the
            // compressed bytes and carries Content-Encoding gzip.
            contentSetup = new GzipCompressedStringContentSetup(jsonString, "application/json");
        }

        public void SetMultipartFormDataBody(IApiGatewayOperationContentSetup newContentSetup)
        {
            // Null is rejected here, whereas SetStringBody accepts any values.
            contentSetup = newContentSetup ?? throw new ArgumentNullException(nameof(newContentSetup));
        }

        public void SetByteArrayBody(OperationByteArrayContentSetup newContentSetup)
        {
            contentSetup = newContentSetup ?? throw new ArgumentNullException(nameof(newContentSetup));
        }

        public void SetStringBody(string stringValue, string mediaType, System.Text.Encoding encoding)
        {
            contentSetup = new ApiGatewayOperationStringContentSetup(stringValue, encoding, mediaType);
        }

        public void SetUrlFormBody(List<KeyValuePair<string, string>> qParams)
        {
            // Form fields are encoded the same way as the URL query, so [("a","1"),("b","2")]
            // becomes "a=1&b=2".
            SetStringBody(ConvertToQueryString(qParams), "application/x-www-form-urlencoded",
                System.Text.Encoding.UTF8);
        }

        private async Task ValidateResponse(HttpResponseMessage response)
        {
            // A null response is reported as NotFound with no body, so callers see the same
            // exception type as for other rejected responses.
            if (response == null)
            {
                throw new ApiGatewayResponseException("Request return empty response", HttpStatusCode.NotFound);
            }

            // The handler is chosen by status code; any exception it throws passes through the
            // catch blocks below.
            await ValidationHandlerBuilder.Build(response.StatusCode).ValidateResponseAsync(response, CancellationToken);
        }

        private async Task<HttpResponseMessage> SendInternalAsync(Func<Task<HttpResponseMessage>> sendTaskCreateFnc)
        {
            // Stays null if the send itself throws, so the disposals below only free a response
            // that arrived but then failed validation.
            HttpResponseMessage response = null;
            try
            {
                response = await sendTaskCreateFnc();
                await ValidateResponse(response);
                return response;
            }
            catch (HttpRequestException)
            {
                // Transport failures go to the caller unlogged.
                throw;
            }
            catch (OperationCanceledException)
            {
                // Also covers TaskCanceledException, so HttpClient timeouts and token cancellation
                // both pass through here unlogged.
                throw;
            }
            catch (TimeoutException exception)
            {
                Log.Warn(exception, "API: {RequestId} operation timeout", GetRequestId());
                throw;
            }
            catch (ApiGatewayValidationException exception)
            {
                // This catch must stay ahead of the ApiGatewayResponseException catch, because the
                // validation type derives from it.
                Log.Warn(exception, "API: {RequestId} response with validation error: {Error} and message: {Message}",
                    GetRequestId(), exception.Error, exception.Message);
                // The response is not returned on this path, so it is released here before
                // rethrowing.
                response?.Dispose();
                throw;
            }
            catch (ApiGatewayResponseException exception)
            {
                Log.Warn(exception,
                    "API: {RequestId} response validation error: {Message} - [Code: {StatusCode}, Detail: {Detail}]",
                    GetRequestId(), exception.Message, (int)exception.HttpStatusCode, exception.RawResponseContent);
                response?.Dispose();
                throw;
            }
            catch (OAuth2InvalidClientException exception)
            {
                Log.Warn(exception, "API: {RequestId} invalid client: {Message}", GetRequestId(),
                    exception.Message);
                response?.Dispose();
                throw;
            }
            catch (OAuth2InvalidGrantException exception)
            {
                Log.Warn(exception, "API: {RequestId} invalid grant: {Message}", GetRequestId(), exception.Message);
                response?.Dispose();
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, for example one from the validation handler itself, is logged
                // generically and the response freed.
                Log.Warn(exception, "API: {RequestId} unknown error: {Message}", GetRequestId(), exception.Message);
                response?.Dispose();
                throw;
            }
        }

        protected string ConvertToQueryString(IList<KeyValuePair<string, string>> queryParams)
        {
            // Each key and value is URL-encoded separately and the pairs are joined with "&". An
            // empty list gives "", and [("page","2"),("size","10")] gives "page=2&size=10".
            var encodedPairs = queryParams.Select(q => string.Format(QueryTemplate, HttpUtils.UrlEncode(q.Key), HttpUtils.UrlEncode(q.Value))).ToArray();
            return string.Join("&", encodedPairs);
        }

        private Uri GetFullUri()
        {
            // With no parameters the stored URI is returned unchanged; otherwise the built query
            // replaces any query already in the endpoint URI.
            if (QueryParams != null && QueryParams.Any())
            {
                var builder = GetUriBuilder();

                builder.Query = "?" + string.Join("&",
                    ConvertToQueryString(QueryParams));

                return builder.Uri;
            }

            return uri;
        }

        protected HttpRequestMessage CreateRequest()
        {
            // A new message per call, because HttpRequestOperation disposes a message once it is
            // sent.
            var request = new HttpRequestMessage(method, GetFullUri());

            if (AcceptJsonAsResponse)
            {
                request.AddRequestMessageHeaderAcceptJson();
            }

            // Every request carries a timeout: Timeout when set, otherwise 30 seconds.
            request.SetTimeout(Timeout ?? DefaultTimeout);

            if (contentSetup != null)
            {
                // Content is created anew from the stored setup for each request.
                request.Content = contentSetup.CreateHttpContent();
            }

            if (JwtToken != null)
            {
                request.SetJwtToken(JwtToken);
            }

            return request;
        }

        public IRetryHttpRequestAsyncPolicy RetryPolicy { get; }

        public void SetCancellationToken(CancellationToken ct)
        {
            // Only the first non-None token sticks: a token given to the constructor is never
            // replaced, and passing None changes nothing.
            if (CancellationToken == CancellationToken.None)
            {
                CancellationToken = ct;
            }
        }

        public virtual IHttpRequestOperation CreateOperation()
        {
            // Each call yields an independent operation with its own request, so it can be called
            // once per attempt.
            var op = new HttpRequestOperation(CreateRequest(), completionOption, CancellationToken);

            AddAllHeaders(op);

            return op;
        }

        protected void AddAllHeaders(IHttpRequestOperation op)
        {
            // The boolean each action returns is ignored.
            headersAddActions.ForEach(h => op.TryAddHeader(h));
        }

        public virtual async Task<T> SendAsync(IHttpRequestManager requestManager, QueueId queueId)
        {
            // The request manager decides when the operation is sent; its response then goes
            // through the same validation, parsing and disposal.
            return await SendAsync((() => requestManager.AddOperation(this, queueId)));
        }

        public async Task<T> SendAsync(HttpClient client)
        {
            return await SendAsync(
                (() =>
                {
                    // With a retry policy in force, each attempt calls CreateOperation afresh,
                    // because the previous attempt's request message is already disposed.
                    if (RetryPolicy.IsNeed)
                    {
                        return RetryPolicy.SendRequest(async token => await CreateOperation().SendAsync(client), CancellationToken);
                    }

                    // Without retry, a single operation is created and sent once.
                    return CreateOperation().SendAsync(client);
                })
            );
        }

        protected async Task<T> SendAsync(Func<Task<HttpResponseMessage>> sendTaskCreateFnc)
        {
            // Rejected responses have already thrown here, so only accepted responses reach
            // parsing.
            HttpResponseMessage response = await SendInternalAsync(sendTaskCreateFnc);
            try
            {
                try
                {
                    // Parsing must finish reading the content before it returns, since the finally
                    // block disposes the response.
                    return await ParseResponseAsync(response);
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "Cannot be parsed response for request: {RequestId}, cause : {Message}",
                        GetRequestId(), exception.Message);
                    // Any parse failure, including the wrapped JSON error from ParseResponseAsync,
                    // becomes an ApiGatewayResponseException with the response status code and the
                    // original as inner exception.
                    throw new ApiGatewayResponseException(
                        "Cannot be parsed response for request: " + GetRequestId() + ", cause : " + exception.Message,
                        response.StatusCode, innerException: exception);
                }
            }
            finally
            {
                response?.Dispose();
            }
        }

        protected virtual async Task<T> ParseResponseAsync(HttpResponseMessage response)
        {
            if (response == null)
            {
                return default;
            }

            // Metadata is replaced on every parse. The ETag is captured before the no-content
            // check, so a 204 reply still exposes it.
            ResponseMetadata = new ApiOperationResponseMetadata
            {
                ETag = response.Headers?.ETag?.Tag
            };

            // With no body to parse, T's default is returned, for example null for reference
            // types.
            if (response.Content == null || response.StatusCode == HttpStatusCode.NoContent)
            {
                return default;
            }

            ResponseMetadata.LastModified = response.Content.Headers?.LastModified;
            ResponseMetadata.ContentSize = response.Content.Headers?.ContentLength;

            string jsonString = await response.Content.ReadAsStringAsync();
            try
            {
                return ParseResponseData(jsonString);
            }
            catch (System.Text.Json.JsonException ex)
            {
                // The message includes the JSON text that failed, and SendAsync wraps this
                // exception once more.
                throw new Exception($"Error deserializing JSON: {ex.Message} in {jsonString}");
            }
        }

        protected virtual T ParseResponseData(string jsonData)
        {
            // Override to handle payloads of another shape; the default deserializes the whole
            // body as T.
            return JsonUtils.ToObject<T>(jsonData);
        }

        public string GetRequestId()
        {
            // Built from the method and the stored endpoint URI without query parameters, for
            // example "GET " followed by the URI. It labels log lines and error messages.
            return $"{method} {uri}";
        }
    }
}
