/*
 * Reads the wallet balance and charges it with a request body; both return the balance contract.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffWalletClient
	{
		Task<BalanceContractData> GetBalance(CancellationToken ct = default);

		Task<BalanceContractData> Charge(ChargeRequestBody body, CancellationToken ct = default);
	}
}
