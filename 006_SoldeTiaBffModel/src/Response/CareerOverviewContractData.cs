/*
 * Carries career Levels and Percentile as separate double lists; nothing keeps their lengths
 * equal, and both start null.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System.Collections.Generic;

    [System.Serializable]
    public class CareerOverviewContractData
    {
        public List<double> Levels { get; set; }

        public List<double> Percentile { get; set; }
    }
}
