/*
 * Lists the available quests and claims one by its string id.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffQuestsClient
	{
		public Task<List<QuestContractData>> GetQuestsAsync(CancellationToken ct = default);

		/// <summary>
		/// Claiming returns no data, only a task to await.
		/// </summary>
		public Task ClaimTheQuestAsync(string questId, CancellationToken ct = default);
	}
}
