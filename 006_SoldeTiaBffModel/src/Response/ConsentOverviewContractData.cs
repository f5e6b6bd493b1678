/*
 * Pairs a terms-of-service status with the id of the latest effective term, which defaults to 0.
 */
namespace SoldeTia.Bff.Model.Response
{
    public class ConsentOverviewContractData
    {
        public TosStatus Status { get; set; }

        public int LatestEffectiveTermId { get; set; }
    }
}
