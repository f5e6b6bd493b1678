using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	/// <summary>
	/// Browsing, detail, registration and tags of training plans.
	/// </summary>
	public interface IBffTrainingPlansClient
	{
		/// <summary>
		/// tagIds and hoursPerWeek are strings and may be null to skip filtering; offset and limit
		/// may be left out to leave paging to the server.
		/// </summary>
		public Task<IList<TrainingPlanContractData>> GetTrainingPlansAsync(
			int? offset = null,
			int? limit = null,
			string tagIds = null,
			string hoursPerWeek = null,
			CancellationToken ct = default);

		/// <summary>
		/// Fetches one training plan by numeric id.
		/// </summary>
		public Task<TrainingPlanDetailContractData> GetTrainingPlanDetailAsync(
			int trainingPlanId,
			CancellationToken ct = default);

		/// <summary>
		/// Register and unregister both return the updated plan detail.
		/// </summary>
		public Task<TrainingPlanDetailContractData> RegisterToTrainingPlanAsync(
			int trainingPlanId,
			CancellationToken ct = default);

		/// <summary>
		/// Returns the plan detail after unregistering.
		/// </summary>
		public Task<TrainingPlanDetailContractData> UnregisterFromTrainingPlanAsync(
			int trainingPlanId,
			CancellationToken ct = default);
		
		/// <summary>
		/// Returns IList here, while routes and workouts return List for tags.
		/// </summary>
		public Task<IList<TagsContractData>> GetTrainingPlanTagsAsync(
			CancellationToken ct = default);
	}
}
