/*
 * Wraps one integer balance Amount, which is 0 when unset.
 */
namespace SoldeTia.Bff.Model.Response
{
    public class BalanceContractData
    {
        public int Amount { get; set; }
    }
}
