using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

namespace SoldeTia.Bff.Client.Common
{
    /// <summary>
    /// Base class for BFF REST requests.
    /// </summary>
    internal class BaseBffOperation : IBffOperation
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="uriHost">The host/path portion of the Uri.</param>
        /// <param name="uriPath">The path portion of the Uri.</param>
        /// <param name="method">The HTTP method to be used with the request.</param>
        public BaseBffOperation(
            string uriHost, string uriPath, HttpMethod method, BffClientOptions options)
        {
            // The options are dereferenced just below, so a null options value throws
            // NullReferenceException at this point.
            this.uriHost = uriHost;
            this.uriPath = uriPath;
            this.method = method;
            this.options = options;

            CancellationToken = CancellationToken.None;

            headersAddActions = new HashSet<Action<HttpRequestHeaders>>();
            timeout = options.DefaultRequestTimeout;
        }

        /// <summary>
        /// For example, a GET of "achievements" gives the Id "GET achievements". Query values are
        /// not included in the Id.
        /// </summary>
        public string Id => $"{method} {uriPath}";

        public HttpMethod HttpMethod => method;

        public IBffOperation WithCancellationToken(CancellationToken ct)
        {
            // Only the first real token is kept. Later calls are ignored once a token other than
            // None has been set, and passing None has no effect.
            if (CancellationToken == CancellationToken.None)
            {
                CancellationToken = ct;
            }
            return this;
        }

        public IBffOperation WithAuthToken(string authToken)
        {
            bearerToken = authToken;
            return this;
        }

        public CancellationToken CancellationToken { get; private set; }

        /// <summary>
        /// Create a HTTP request message.
        /// </summary>
        /// <returns>HTTP request message with specified URI.</returns>
        public HttpRequestMessage CreateRequest()
        {
            // Every call builds a new message, but the body object is shared between calls. A
            // content object usually cannot be sent twice, so each operation should produce a
            // single request.
            var requestMessage = new HttpRequestMessage(method, CreateRequestUri());

            if (httpContent != null)
            {
                requestMessage.Content = httpContent;
            }

            // A null or empty token means no Authorization header is sent, rather than an empty
            // Bearer value.
            if (!string.IsNullOrEmpty(bearerToken))
            {
                requestMessage.Headers.Authorization
                    = new AuthenticationHeaderValue(BearerAuthSchemaName, bearerToken);
            }

            requestMessage.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Header actions run after Accept has been set. HashSet order is not defined, so the
            // actions must not depend on the order in which they run.
            foreach (var action in headersAddActions)
            {
                action(requestMessage.Headers);
            }

            // The timeout travels as a request property under "RequestTimeout" for the executor to
            // read; this class does not enforce it.
            requestMessage.Properties[TimeoutPropertyKey] = timeout;

            return requestMessage;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False" with a capital letter. A null value adds nothing
        /// to the query.
        /// </summary>
        public IBffOperation WithQuery(string name, bool? value)
            => WithQuery(name, value?.ToString());

        /// <summary>
        /// Accept-Language header is validated. See List of supported language codes
        /// https://msdn.microsoft.com/en-us/library/ms533052(v=vs.85).aspx
        /// </summary>
        /// <param name="lang">string in the form of [languge code]-[country code]
        ///       e.g. en-US, es-ES, fr-FR </param>
        /// <returns>Returns operation for chaining method calls.</returns>
        public IBffOperation WithLangHeader(string lang)
        {
            // Empty or blank values are rejected here. A value that does not parse is caught only
            // later, when the request is built, where it throws InvalidOperationException.
            if (string.IsNullOrWhiteSpace(lang))
            {
                throw new ArgumentException("Language cannot be null or whitespace.", nameof(lang));
            }

            headersAddActions.Add(h =>
            {
                if (!h.AcceptLanguage.TryParseAdd(lang))
                {
                    throw new InvalidOperationException($"Failed to parse the language header: {lang}");
                }
            });
            return this;
        }

        public IBffOperation WithUtcOffsetHoursHeader(int? utcOffsetHours)
        {
            if (utcOffsetHours == null)
            {
                return this;
            }

            // The format "+#;-#;0" gives an explicit sign, for example 2 gives "+2", -5 gives "-5"
            // and 0 gives "0".
            headersAddActions.Add(
                h => h.Add(UtcOffsetHoursHeaderName, utcOffsetHours.Value.ToString("+#;-#;0")));
            return this;
        }

        public IBffOperation WithCacheControlHeader(CacheControlHeaderValue controlHeaderValue)
        {
            // If this is called more than once, every action runs and the last one to run decides
            // the final Cache-Control value.
            headersAddActions.Add(h => h.CacheControl = controlHeaderValue);
            return this;
        }

        public IBffOperation WithRequestTimeout(TimeSpan newTimeout)
        {
            timeout = newTimeout;
            return this;
        }

        /// <summary>
        /// Does nothing unless SendFirebaseUidViaHeader is set in the options, so callers can call
        /// it on every request.
        /// </summary>
        public IBffOperation WithFirebaseUidHeader(string firebaseUid)
        {
            if (options.SendFirebaseUidViaHeader)
            {
                headersAddActions.Add(h => h.Add(FirebaseUidHeaderName, firebaseUid));
            }
            return this;
        }

        /// <summary>
        /// Add a non-empty value to the request's query string.  If the value is empty or null
        /// it is not added.
        /// For a value of "value" with a name of "name", the full path query piece would be:
        /// "name=value".
        /// You might also do the following to produce a query string with two entries:
        ///   operation.WithQuery("name1", "value1")
        ///            .WithQuery("name2", "other value2");
        /// </summary>
        /// <param name="name">The name of the value, must be non-empty.</param>
        /// <param name="value">The value of the name added.</param>
        /// <returns>Returns operation for chaining method calls.</returns>
        public IBffOperation WithQuery(string name, string value)
        {
            // The value is URL-encoded; the name is not. Repeating a name adds a second
            // "name=value" pair rather than replacing the first.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
            {
                return this;
            }

            queries.Add($"{name}={Uri.EscapeDataString(value)}");
            return this;
        }

        public IBffOperation WithQuery(string name, int? value)
            => WithQuery(name, value?.ToString(CultureInfo.InvariantCulture));
        public IBffOperation WithQuery(string name, double? value)
            => WithQuery(name, value?.ToString(CultureInfo.InvariantCulture));
        /// <summary>
        /// The default format writes the time with a literal Z. A local-kind value is converted to
        /// UTC first; other kinds are written as given, without any shift.
        /// </summary>
        public IBffOperation WithQuery(string name, DateTime value,
                    string format = "yyyy-MM-ddTHH:mm:ssZ")
            => WithQuery(name, (value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value)
                .ToString(format, CultureInfo.InvariantCulture));

        /// <summary>
        /// Each enum value becomes its own pair. For example, {A, B} gives "n=A&amp;n=B".
        /// </summary>
        public IBffOperation WithQuery<TEnum>(string name, TEnum[] values)
            where TEnum : struct, Enum
        {
            if (values == null || values.Length == 0)
            {
                return this;
            }

            foreach (var v in values)
            {
                WithQuery(name, v.ToString());
            }

            return this;
        }

        /// <summary>
        /// Add a JSON body to the request.
        /// </summary>
        /// <param name="body">A Json object to serialized and set as content.</param>
        /// <returns>Returns operation for chaining method calls.</returns>
        public IBffOperation WithBody(object body)
        {
            // Serializes at call time, so later changes to the body object are not sent. A null
            // SerializationFunc throws here.
            string json = options.SerializationFunc(body);
            SetStringJsonBody(json);
            return this;
        }

        /// <summary>
        /// Add a file stream to the request which will be used as a multi part content
        /// </summary>
        /// <param name="fieldName">Multi part field name (e.g. "file")</param>
        /// <param name="fileStream">Stream of the file</param>
        /// <param name="fileName">File name on the request</param>
        /// <param name="contentType">Content type of the file</param>
        public IBffOperation WithFile(string fieldName, Stream fileStream, string fileName, string contentType)
        {
            // The field name is not checked here. This replaces any body set earlier, and the
            // stream is read only when the request is sent.
            if (fileStream == null || string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException("Invalid file parameters.");
            }

            var multiPartContent = new MultipartFormDataContent();

            var streamContent = new StreamContent(fileStream);
            streamContent.Headers.ContentType = new MediaTypeHeaderValue(contentType);

            multiPartContent.Add(streamContent, fieldName, fileName);

            httpContent = multiPartContent;
            return this;
        }

        /// <summary>
        /// Set the body of the request to be a JSON object.  Note, if multiple calls
        /// are made only the last call will be reflected in the final request.
        /// </summary>
        /// <param name="jsonString">A Json string to set as content.</param>
        private void SetStringJsonBody(string jsonString)
        {
            httpContent = new StringContent(jsonString, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Create a URI (class Uri) using the assembled URI pieces taking into account the query
        /// and relative parts.
        /// The request Uri must either be absolute (must include a scheme, host, port) or it must
        /// be relative to the HttpClient's Uri.
        /// </summary>
        /// <returns>
        /// New Uri unless the specified absolute URI has an invalid syntax.
        /// </returns>
        private Uri CreateRequestUri()
        {
            var uriBuilder = new UriBuilder(uriHost);
            // When the host has a base path, uriPath is added after it. For example, "api.host/v1"
            // with "routes" gives "/v1/routes".
            if (string.IsNullOrEmpty(uriBuilder.Path) || uriBuilder.Path == "/")
            {
                uriBuilder.Path = uriPath;
            }
            else
            {
                uriBuilder.Path = uriBuilder.Path + "/" + uriPath;
            }

            if (queries.Count > 0)
            {
                // Replaces any query already present in uriHost.
                uriBuilder.Query = string.Join("&", queries);
            }
            return uriBuilder.Uri;
        }

        /// <summary>
        /// Authentication schema identifier to use for the authentication header. E.g. "Bearer".
        /// </summary>
        private const string BearerAuthSchemaName = "Bearer";
        private const string FirebaseUidHeaderName = "X-Firebase-UID";
        private const string UtcOffsetHoursHeaderName = "X-Client-UtcOffsetHours";

        private const string TimeoutPropertyKey = "RequestTimeout";

        private readonly string uriHost;
        private readonly string uriPath;
        private readonly List<string> queries = new List<string>();

        private HttpContent httpContent;
        private readonly HttpMethod method;
        private readonly ISet<Action<HttpRequestHeaders>> headersAddActions;
        private readonly BffClientOptions options;

        private string bearerToken;
        private TimeSpan timeout;
    }
}
