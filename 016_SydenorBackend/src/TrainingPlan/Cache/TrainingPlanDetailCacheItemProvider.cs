/*
 * Supplies training plan details to a cache keyed by strings, fetching a missing entry from the
 * training plans BFF client. The base class receives the clock and the cache setup and decides
 * when ResolveInternal runs. The override only turns the key into an integer plan id and passes
 * the cancellation token on.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Client;
using Sydenor.Backend.Cache.Model;
using Sydenor.Backend.Cache.Provider.Advanced;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.TrainingPlan.Cache
{
    public class TrainingPlanDetailCacheItemProvider : BaseBffDetailCacheItemProvider<TrainingPlanDetailContractData>
    {
        private readonly IBffTrainingPlansClient tpClient;

        public TrainingPlanDetailCacheItemProvider(IBffTrainingPlansClient tpClient, ICurrentDateTimeProvider currentDateTimeProvider, SydenorCacheSetup setup) : base(
            currentDateTimeProvider,
            setup)
        {
            // A null client is rejected here, when the provider is built, rather than on the first
            // cache miss.
            this.tpClient = tpClient ?? throw new ArgumentNullException(nameof(tpClient));
        }
        
        protected override async Task<TrainingPlanDetailContractData> ResolveInternal(SydenorCacheStringKey id, CancellationToken ct)
        {
            // The key must parse as an int: "42" requests plan 42, while "abc" throws before any
            // request is sent.
            if (!int.TryParse(id.Key, out int planId))
                throw new InvalidOperationException("Invalid training plan id: " + id.Key);

            return await tpClient.GetTrainingPlanDetailAsync(planId, ct).ConfigureAwait(false);
        }
    }
}
