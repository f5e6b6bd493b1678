/*
 * Parses a go-to deep link into a client address. The URI must carry a path parameter. Keys that
 * contain the text parameters and have a bracketed part become address parameters, keyed by the
 * bracket text. The resulting content address is then resolved to a client address.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.ContentProvider.Deeplink
{
    public class GoToAddressDeeplinkMessage : BaseSydenorDeepLinkMessage
    {
        public const string UriHostAction = "go-to";

        private const string PathParameter = "path";
        private const string ParametersParameter = "parameters";

        public IAddressable Address { get; }

        public GoToAddressDeeplinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);

            // A missing path makes the whole link invalid and throws ArgumentException.
            if (!TryGetParameter(parameters, PathParameter, out var path))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'." +
                                            $"Missing parameter: '{PathParameter}' in the url: {uri.OriginalString}");
            }
            
            var regex = new Regex(@"\[([^\]]+)\]", RegexOptions.Compiled);

            var kvps = parameters
                .Where(kvp => kvp.Key.Contains(ParametersParameter, StringComparison.OrdinalIgnoreCase))
                .Select(kvp =>
                {
                    var match = regex.Match(kvp.Key);
                    // For key parameters[id] with value 42, the address gets id mapped to 42; a
                    // key with no brackets is dropped.
                    var key = match.Success ? match.Groups[1].Value : null;
                    return key == null ? null : new { Key = key, Value = kvp.Value };
                })
                .Where(kvp => kvp != null)
                .ToList();

            var address = new ContentAddress()
            {
                Path = path,
                Parameters = kvps.ToDictionary(kvp => kvp.Key, kvp => kvp.Value)
            };

            Address = RemoteToClientAddressResolver.Resolve(address);
        }
    }
}
