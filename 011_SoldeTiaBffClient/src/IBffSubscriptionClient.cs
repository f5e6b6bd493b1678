/*
 * Reads the daily pass, mileage budget and subscription overview, checks device availability from
 * a request body, and reports ridden distance.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.Subscription;

namespace SoldeTia.Bff.Client
{
	public interface IBffSubscriptionClient
	{
		Task<DailyPassContractData> GetDailyPassOverview(CancellationToken ct = default);

		Task<DeviceAvailabilityContractData> GetDeviceAvailability(
			DeviceAvailabilityRequestBody requestBody, CancellationToken ct = default);

		Task<MileageBudgetContractData> GetMileageBudget(CancellationToken ct = default);

		/// <summary>
		/// Within this interface, only this read wraps its result with HTTP metadata.
		/// </summary>
		Task<ContractWithHttpMetadataWrapper<UserSubscriptionOverviewContractData>> GetUserSubscriptionOverview(
			CancellationToken ct = default);
		
		/// <summary>
		/// Sends ridden distance as a request body and returns no result.
		/// </summary>
		Task SetRiddenDistance(
			RiddenDistanceRequestBody requestBody, CancellationToken ct = default);
	}
}
