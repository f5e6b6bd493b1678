/*
 * Reads weekly goals together with HTTP metadata and claims one goal by its string id.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffWeeklyGoalsClient
	{
		Task<ContractWithHttpMetadataWrapper<WeeklyGoalsContractData>> GetWeeklyGoalsAsync(CancellationToken ct = default);

		Task ClaimWeeklyGoalAsync(string goalId, CancellationToken ct = default);
	}
}
