/*
 * Reads rate-box info and submits a rating given as a request body; submitting returns no result.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffRateBoxClient
	{
		Task<RateBoxContractData> GetRateBoxInfo(CancellationToken ct = default);

		public Task RateBoxRating(RateBoxRatingRequestBody body, CancellationToken ct = default);
	}
}
