/*
 * Loads the classic trainer catalogue from the backend client on each call and converts each
 * contract entry to ClassicTrainerParameters. Nothing is cached between calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Utils;
using Caliburn.Micro;

namespace Sydenor.Backend.Device.Trainers
{
	[UsedImplicitly]
	public class TrainerManager
	{
		private readonly IBffMiscClient bffMiscClient;
		private readonly CacheSyncOne<IReadOnlyCollection<ClassicTrainerParametersContractData>> cacheSync;
		

		public TrainerManager(IBffMiscClient bffMiscClient, IEventAggregator messenger)
		{
			// A null client fails here, at construction, rather than on the first fetch.
			this.bffMiscClient = bffMiscClient ?? throw new System.ArgumentNullException(nameof(bffMiscClient));
		}

		public async Task<IReadOnlyCollection<ClassicTrainerParameters>> GetClassicTrainersParametersAsync(CancellationToken ct = default)
		{
			var result = await bffMiscClient.GetClassicTrainersParametersAsync(ct);
			// Even if the response has already arrived, a cancellation requested during the await
			// throws here, so a cancelled caller never receives a result.
			ct.ThrowIfCancellationRequested();
			return result.Select(ClassicTrainerParametersConvertor.ToTrainerParameters).ToList();
		}
	}
}
