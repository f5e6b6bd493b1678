/*
 * Fetches the tutorial ride data in one call, with optional cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffTutorialRideClient
	{
		public Task<TutorialRideContractData> GetTutorialRideDataAsync(CancellationToken ct = default);
	}
}
