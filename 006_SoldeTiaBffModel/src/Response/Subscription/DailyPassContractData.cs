/*
 * Holds whether a daily pass is available and its seconds until expiry.
 */
namespace SoldeTia.Bff.Model.Response.Subscription
{
    public class DailyPassContractData
    {
        public bool HasAvailablePass { get; set; }
        public int ExpiresInSeconds { get; set; }
    }
}
