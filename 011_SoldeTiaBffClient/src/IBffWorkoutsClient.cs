/*
 * Manages workouts: lists them by an id string, reads detail by numeric id, searches with
 * duration, range and tag filters, imports a file from a stream, renames or deletes one, edits
 * collections, syncs from an external provider or the workout of the day, and links a route to a
 * workout.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffWorkoutsClient
	{
		/// <summary>
		/// workoutIds is one string rather than a list, unlike the arrays
		/// UpdateWorkoutCollectionAsync takes.
		/// </summary>
		public Task<IList<WorkoutContractData>> GetWorkoutsAsync(
			string workoutIds, CancellationToken ct = default);

		public Task<WorkoutDetailContractData> GetWorkoutDetailAsync(
			int workoutId, CancellationToken ct = default);

		public Task<WorkoutCollectionDetailContractData> UpdateWorkoutCollectionAsync(
			string collectionSlug,
			string[] addWorkoutIds,
			string[] removeWorkoutIds,
			CancellationToken ct = default);

		public Task<SearchWrapperContractData> SearchWorkoutsAsync(
			string searchQuery,
			int? minDuration,
			int? maxDuration,
			string searchRange,
			string workoutTags,
			int? offset,
			int? limit,
			CancellationToken ct = default);

		/// <summary>
		/// Takes file name, content stream and content type, the same parts IBffOperation.WithFile
		/// takes, and returns an import dialog contract.
		/// </summary>
		Task<ImportWorkoutDialogContractData> ImportWorkoutAsync(
			string fileName,
			Stream content,
			string contentType,
			CancellationToken ct = default);

		Task<WorkoutDetailContractData> UpdateWorkoutAsync(
			int workoutId,
			string name,
			string description,
			CancellationToken ct = default);

		Task DeleteWorkoutAsync(int workoutId, CancellationToken ct = default);

		Task<List<TagsContractData>> GetWorkoutTagsAsync(
			CancellationToken ct = default);
		
		Task ExternalSyncWorkoutsAsync(
			string providerId,
			CancellationToken ct = default);
		
		Task SyncWorkoutOfTheDayAsync(
			CancellationToken ct = default);
		
		/// <summary>
		/// Links a numeric route to the workout and returns the workout detail.
		/// </summary>
		Task<WorkoutDetailContractData> UpdateRouteForWorkoutAsync(
			int workoutId,
			int routeId,
			CancellationToken ct = default);
	}
}
