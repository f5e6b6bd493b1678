/*
 * Supplies long-term challenge contract data to the cache base class, which calls ResolveInternal
 * whenever it needs to load an item. The injected client does the actual fetch, and the
 * constructor rejects a null client straight away.
 */
namespace Sydenor.Backend.LongTermChallenge
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using SoldeTia.Bff.Client;
    using SoldeTia.Bff.Model.Response;

    using Cache.Model;
    using Cache.Provider.Advanced;
    using Sydenor.Backend.Utils.DateTimeHelper;

    public class LongTermChallengeCacheItemProvider : BaseBffDetailCacheItemProvider<LongTermChallengeContractData>
    {
        private readonly IBffLongTermChallengeClient bffClient;

        public LongTermChallengeCacheItemProvider(
            IBffLongTermChallengeClient bffClient,
            ICurrentDateTimeProvider currentDateTimeProvider,
            SydenorCacheSetup setup)
            : base(currentDateTimeProvider, setup)
        {
            this.bffClient = bffClient ?? throw new ArgumentNullException(nameof(bffClient));
        }

        /// <summary>
        /// The cache key is ignored, so every key resolves to the same single client request, with
        /// cancellation passed through.
        /// </summary>
        protected override async Task<LongTermChallengeContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            return await this.bffClient.GetAsync(ct).ConfigureAwait(false);
        }
    }
}
