/*
 * Holds available and total distance budgets in whole meters, plus an eligibility flag.
 */
namespace SoldeTia.Bff.Model.Response.Subscription
{
    public class MileageBudgetContractData
    {
        public int AvailableBudgetInMeters { get; set; }
        public int TotalBudgetInMeters { get; set; }
        public bool IsEligible { get; set; }
    }
}
