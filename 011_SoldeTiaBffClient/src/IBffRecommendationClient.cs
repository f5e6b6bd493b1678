/*
 * Reports how recommended items were seen, either as a viewport portion or as a detail view, and
 * fetches the next recommendation for a numeric route id.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffRecommendationClient
	{
		/// <summary>
		/// Only itemId, portion and sessionId are required here; the recommendation id and
		/// timestamp may be null.
		/// </summary>
		Task SetViewPortAsync(
				string itemId,
				double portion,
				string sessionId,
				string recommendationId = null,
				long? unixTimestamp = null,
				CancellationToken ct = default);

		Task SetDetailViewAsync(
				string itemId,
				string recommendationId = null,
				int? durationInSeconds = null,
				long? unixTimestamp = null,
				CancellationToken ct = default);

		Task<RideNextRecommendationContractData> GetRideNextRecommendationAsync(
			int routeId,
			CancellationToken ct = default);
	}
}
