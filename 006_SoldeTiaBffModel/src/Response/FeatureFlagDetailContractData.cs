/*
 * One feature flag; Value is typed object, so readers must check its runtime type before casting.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;

    [Serializable]
    public class FeatureFlagDetailContractData
    {
        public string Flag { get; set; }

        public object Value { get; set; }

        public bool InExperiment { get; set; }
    }
}
