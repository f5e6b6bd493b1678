// Stand-in for the app's servers: the feature flags (featureflags.json), the same for every rider
// and device: each flag's value as JSON and whether it is in an experiment.
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        private List<FeatureFlagDetailContractData> featureFlags;

        private void SeedFeatureFlags() => featureFlags = Seed<List<FeatureFlagDetailContractData>>("featureflags.json");

        /// <summary>
        /// The seeded flags among the given keys (all of them when none are given).
        /// </summary>
        public List<FeatureFlagDetailContractData> FeatureFlags(ICollection<string> keys)
        {
            lock (Gate)
                return featureFlags.Where(f => keys == null || keys.Count == 0 || keys.Contains(f.Flag)).ToList();
        }
    }
}
