/*
 * Turns com.sydenor URIs into typed messages and gives their constructors shared helpers: a
 * hand-written query parser that fills a dictionary, typed lookups that reject blank or unparsable
 * values, and log-safe rendering that redacts sensitive values. Subclass constructors run the base
 * scheme and host check first and then call ParseParametersFromUri, which also records the uuid
 * parameter on the instance. The static ParseQueryParameters parses the same way without touching
 * any instance. A repeated query key makes the parser throw; constructors pass that error on,
 * while ToLogSafeString absorbs it by dropping the query.
 */
namespace Sydenor.Backend.Http.DeepLink.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine.Networking;

    /// <summary>
    /// Base for every com.sydenor deep link message. Each subclass fixes one host, and the
    /// constructor rejects any URI whose scheme or host differs, so a message can only be built for
    /// the link it names.
    /// </summary>
    public abstract class BaseSydenorDeepLinkMessage : IDeepLinkMessage
    {
        public const string SydenorUriScheme = "com.sydenor";
        public const string RedactedValue = "[REDACTED]";

        private const string UuIdQueryParamName = "uuid";

        /// <summary>
        /// Matched as case-insensitive substrings of the key, so "oauth_state" and "promo-code"
        /// both count as sensitive.
        /// </summary>
        private static readonly string[] SensitiveKeyFragments =
        {
            "token",
            "secret",
            "password",
            "auth",
            "code"
        };

        public string UriHost { get; }
        public string UriScheme { get; }
        /// <summary>
        /// Stays null until ParseParametersFromUri or GetInt parses a URI with a uuid key, and a
        /// uuid key without '=' leaves it null.
        /// </summary>
        public string UuId { get; private set; }
        public Uri OriginalUri { get; }

        protected BaseSydenorDeepLinkMessage(string requiredHost, Uri uri)
        {
            this.UriHost = requiredHost;
            this.UriScheme = SydenorUriScheme;
            OriginalUri = uri ?? throw new ArgumentNullException(nameof(uri));

            // A plain ordinal comparison against Uri.Scheme, which System.Uri reports in
            // lowercase.
            if (this.UriScheme != this.OriginalUri.Scheme)
            {
                throw new ArgumentException($"Wrong Uri scheme");
            }

            if (this.UriHost != this.OriginalUri.Host)
            {
                throw new ArgumentException($"Wrong Uri Host");
            }
        }

        /// <summary>
        /// A null dictionary, a missing key and a null, empty or whitespace value all give false
        /// with a null result, so "challenge-id=" and a bare "challenge-id" both fail.
        /// </summary>
        protected static bool TryGetParameter(
            Dictionary<string, string> parameters,
            string name,
            out string result)
        {
            if (parameters == null)
            {
                result = null;
                return false;
            }

            // The lookup uses the dictionary's default comparer, so parameter names are
            // case-sensitive.
            if (!parameters.TryGetValue(name, out var value))
            {
                result = null;
                return false;
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                result = null;
                return false;
            }

            result = value;
            return true;
        }

        /// <summary>
        /// Parses with int.TryParse, so "42" and " -7 " succeed, while "4.2", "12abc" and values
        /// beyond the int range fail with a result of 0.
        /// </summary>
        protected static bool TryGetParameterAsInt(
            Dictionary<string, string> parameters,
            string name,
            out int result)
        {
            return TryGetParameter(
                parameters,
                name,
                s =>
                {
                    if (int.TryParse(s, out var parsedValue))
                    {
                        return new ValueCreatorResult<int>(parsedValue);
                    }

                    // The default struct has ValueCreated false, which the generic helper turns
                    // into a false return.
                    return default;
                },
                out result);
        }

        /// <summary>
        /// PathAndQuery excludes the fragment, so text after '#' never becomes a parameter; this
        /// path also updates UuId through the instance parser.
        /// </summary>
        protected Dictionary<string, string> ParseParametersFromUri(Uri uri)
        {
            var pathAndQuery = uri.PathAndQuery;
            var index = pathAndQuery.IndexOf('?');

            if (index == -1)
            {
                return null;
            }

            var uriParametersRaw = pathAndQuery.Substring(index + 1);
            return ParseParametersString(uriParametersRaw);
        }

        /// <summary>
        /// Parses OriginalUri again on every call and throws ArgumentException when the value is
        /// missing or is not an int.
        /// </summary>
        protected int GetInt(string paramName)
        {
            var parameters = ParseParametersFromUri(OriginalUri);
            if (!TryGetParameterAsInt(parameters, paramName, out var result))
            {
                throw new ArgumentException(
                    $"Cannot process deeplink: '{OriginalUri.Host}'. Missing parameter: '{paramName}' in the url: {OriginalUri.OriginalString}");
            }

            return result;
        }

        /// <summary>
        /// Parses query parameters from a URI without mutating the message instance
        /// (and without triggering the UUID side effect of the instance parser).
        /// Returns null when the URI has no query string.
        /// </summary>
        public static Dictionary<string, string> ParseQueryParameters(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            var pathAndQuery = uri.PathAndQuery;
            var index = pathAndQuery.IndexOf('?');

            if (index == -1)
            {
                return null;
            }

            return ParseParametersStringStatic(pathAndQuery.Substring(index + 1));
        }

        /// <summary>
        /// A query key is treated as sensitive if it contains any of the known
        /// secret-bearing fragments (token, secret, password, auth, code).
        /// </summary>
        public static bool IsSensitiveParameter(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            foreach (var fragment in SensitiveKeyFragments)
            {
                if (key.IndexOf(fragment, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a log-safe representation of the URI: scheme, server and path are kept,
        /// query parameters are preserved but values of sensitive keys are replaced
        /// with <see cref="RedactedValue"/>. The result is never written back to
        /// <see cref="OriginalUri"/> nor used at runtime.
        /// Falls back to the scheme, server and path when parameters cannot be parsed.
        /// </summary>
        public static string ToLogSafeString(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            // Keeps scheme, host, port and path; user info, query and fragment are left out, and
            // the query is rebuilt below.
            var fragment = uri.GetComponents(UriComponents.SchemeAndServer | UriComponents.Path, UriFormat.UriEscaped);

            Dictionary<string, string> parameters;
            try
            {
                // The parser throws on a repeated key such as "a=1&a=2", and the catch then
                // returns the URI without any query.
                parameters = ParseQueryParameters(uri);
            }
            catch (Exception)
            {
                return fragment;
            }

            if (parameters == null || parameters.Count == 0)
            {
                return fragment;
            }

            var builder = new StringBuilder(fragment);
            var separator = '?';
            foreach (var parameter in parameters)
            {
                builder.Append(separator).Append(Uri.EscapeDataString(parameter.Key));
                // A key that had no '=' is written bare, so "flag" comes back as "flag" rather
                // than "flag=".
                if (parameter.Value != null)
                {
                    // The redaction marker is appended as-is, while other values are escaped
                    // again, so a decoded "a b" is written as "a%20b".
                    builder.Append('=')
                        .Append(IsSensitiveValue(parameter.Key, parameter.Value)
                            ? RedactedValue
                            : Uri.EscapeDataString(parameter.Value));
                }

                separator = '&';
            }

            return builder.ToString();
        }

        public static bool IsSensitiveValue(string key, string value)
        {
            // Besides sensitive keys, any value that parses as an absolute URI is redacted, so a
            // web address in a url parameter is hidden while a relative path is kept.
            return IsSensitiveParameter(key) || Uri.TryCreate(value, UriKind.Absolute, out _);
        }

        /// <summary>
        /// Each instance parse overwrites UuId when a uuid key is present, so the last URI parsed
        /// decides its value.
        /// </summary>
        private Dictionary<string, string> ParseParametersString(string parametersString)
        {
            var parameters = ParseParametersStringStatic(parametersString);
            if (parameters != null && parameters.TryGetValue(UuIdQueryParamName, out var uuid))
            {
                UuId = uuid;
            }

            return parameters;
        }

        /// <summary>
        /// Returns null for null, "" or a lone "?", but input made only of separators, such as
        /// "&amp;", gives an empty dictionary. Each segment splits at its first '=', so "a=b=c"
        /// becomes key "a" with value "b=c"; keys and values are URL-decoded as UTF-8.
        /// </summary>
        private static Dictionary<string, string> ParseParametersStringStatic(string parametersString)
        {
            if (parametersString == null)
            {
                return null;
            }

            if (parametersString.Length == 0 || (parametersString.Length == 1 && parametersString[0] == '?'))
            {
                return null;
            }

            var encoding = Encoding.UTF8;
            var parameters = new Dictionary<string, string>();
            var length = parametersString.Length;
            // One leading '?' is skipped, so the same parser accepts a raw query or one that still
            // starts with its question mark.
            var i = parametersString[0] != '?' ? 0 : 1;

            while (i < length)
            {
                var valueStart = -1;
                var valueEnd = -1;

                // Before an '=' is seen, an '&' ends a key-only segment; after it, only '&' ends
                // the value. For "a=1&b", the '=' at 1 sets valueStart to 2 and the '&' at 3 sets
                // valueEnd to 3; the next pass finds no '=' and reaches the end.
                for (var j = i; j < length; j++)
                {
                    if (valueStart == -1)
                    {
                        if (parametersString[j] == '&')
                        {
                            valueEnd = j;
                            break;
                        }

                        if (parametersString[j] != '=')
                        {
                            continue;
                        }

                        valueStart = j + 1;
                    }
                    else if (parametersString[j] == '&')
                    {
                        valueEnd = j;
                        break;
                    }
                }

                string key;
                string value;
                // No '=' before the next '&' or the end, so the segment is one key with a null
                // value. A segment like "x&y=1" therefore becomes the key "x" and then "y" = "1".
                if (valueStart == -1)
                {
                    var keyEnd = valueEnd == -1 ? length : valueEnd;
                    key = UnityWebRequest.UnEscapeURL(parametersString.Substring(i, keyEnd - i), encoding);
                    value = null;
                    // Continues after the '&', or past the end when this is the last segment.
                    i = keyEnd + 1;
                }
                else
                {
                    // The key runs from i to just before the '=', so for "a=1" with i 0 and
                    // valueStart 2 its length is 2 - 0 - 1 = 1.
                    key = UnityWebRequest.UnEscapeURL(parametersString.Substring(i, valueStart - i - 1), encoding);
                    if (valueEnd == -1)
                    {
                        value = UnityWebRequest.UnEscapeURL(parametersString.Substring(valueStart, length - valueStart), encoding);
                        i = length + 1;
                    }
                    else
                    {
                        value = UnityWebRequest.UnEscapeURL(parametersString.Substring(valueStart, valueEnd - valueStart), encoding);
                        i = valueEnd + 1;
                    }
                }

                // Empty or whitespace keys, from input such as "=5" or "&&", are skipped rather
                // than stored.
                if (!string.IsNullOrWhiteSpace(key))
                {
                    // Add throws ArgumentException when a decoded key repeats, which fails the
                    // whole parse.
                    parameters.Add(key, value);
                }
            }

            return parameters;
        }

        /// <summary>
        /// Lets a parser lambda signal failure by returning default, whose ValueCreated is false,
        /// instead of needing an out parameter.
        /// </summary>
        private struct ValueCreatorResult<T> where T : struct
        {
            public bool ValueCreated { get; }
            public T Value { get; }

            public ValueCreatorResult(T value)
            {
                Value = value;
                ValueCreated = true;
            }
        }

        private static bool TryGetParameter<T>(
            Dictionary<string, string> parameters,
            string name,
            Func<string, ValueCreatorResult<T>> creator,
            out T value)
            where T : struct
        {
            // Missing or blank strings never reach the creator, so it only has to handle present,
            // non-blank text.
            if (TryGetParameter(parameters, name, out var valueString))
            {
                var result = creator.Invoke(valueString);
                value = result.Value;
                return result.ValueCreated;
            }

            value = default;
            return false;
        }
    }
}
