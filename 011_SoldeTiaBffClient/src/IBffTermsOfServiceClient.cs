/*
 * Reads the consent overview and confirms consent with a request body; confirming returns no
 * result.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffTermsOfServiceClient
	{
		Task<ConsentOverviewContractData> ConsentOverview(CancellationToken ct = default);

		Task ConfirmConsent(ConfirmConsentRequestBody body, CancellationToken ct = default);
	}
}
