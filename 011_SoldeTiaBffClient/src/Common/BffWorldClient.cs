/*
 * Runs read-only world queries against the BFF host. Each method fills one relative path template
 * and asks the shared IClient for a GET operation on options.BffUrlHost, passing the caller's
 * cancellation token. It then executes that operation and returns the result typed as the matching
 * contract. The client and options are set once at construction and shared by every call, and no
 * call depends on another.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response.World;

namespace SoldeTia.Bff.Client.Common
{
    public class BffWorldClient : IBffWorldClient
    {
        private readonly IClient client;
        private readonly BffClientOptions options;

        /// <summary>
        /// In the templates, {0} is the world slug, {1} the version number and {2} a route guid,
        /// filled by string.Format in the methods below.
        /// </summary>
        private const string WorldsList = "worlds";
        private const string WorldDetail = "worlds/{0}";
        private const string WorldVersionDetail = "worlds/{0}/{1}";
        private const string WorldRoutesList = "worlds/{0}/{1}/routes";
        private const string WorldRouteDetail = "worlds/{0}/{1}/routes/{2}";

        /// <summary>
        /// Internal, so instances can only be created inside this assembly.
        /// </summary>
        internal BffWorldClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<WorldListItemContractData[]> GetWorldsAsync(CancellationToken ct)
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, WorldsList, ct);

            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await client.ExecuteAsync<WorldListItemContractData[]>(operation).ConfigureAwait(false);
        }

        public async Task<WorldDetailContractData> GetWorldVersionDetailAsync(string slug, int version, CancellationToken ct)
        {
            // A null, empty or whitespace-only slug throws ArgumentNullException before any
            // operation is built.
            if (string.IsNullOrWhiteSpace(slug))
            {
                throw new ArgumentNullException(nameof(slug));
            }

            // The slug is escaped as a path segment, so slug "my world" with version 3 gives
            // "worlds/my%20world/3".
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(WorldVersionDetail, Uri.EscapeDataString(slug), version), ct);

            return await client.ExecuteAsync<WorldDetailContractData>(operation).ConfigureAwait(false);
        }
        
        public async Task<WorldDetailContractData> GetLatestWorldVersionDetailAsync(string slug, CancellationToken ct)
        {
            // Only the slug fills this template, giving "worlds/{slug}" with no version segment.
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(WorldDetail, slug), ct);

            return await client.ExecuteAsync<WorldDetailContractData>(operation).ConfigureAwait(false);
        }

        public async Task<WorldRouteListItemContractData[]> GetWorldRoutesAsync(string slug, int version, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(slug))
            {
                throw new ArgumentNullException(nameof(slug));
            }

            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(WorldRoutesList, Uri.EscapeDataString(slug), version), ct);

            return await client.ExecuteAsync<WorldRouteListItemContractData[]>(operation).ConfigureAwait(false);
        }

        public async Task<WorldRouteDetailContractData> GetWorldRouteDetailAsync(string slug, int version, Guid guid, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(slug))
            {
                throw new ArgumentNullException(nameof(slug));
            }

            // string.Format writes the guid in its default hyphenated 36-character form after
            // "routes/".
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(WorldRouteDetail, Uri.EscapeDataString(slug), version, guid), ct);

            return await client.ExecuteAsync<WorldRouteDetailContractData>(operation).ConfigureAwait(false);
        }
    }
}
