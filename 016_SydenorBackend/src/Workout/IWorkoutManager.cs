/*
 * Declares the workout contract: search and tags, overviews by an id list and detail by one id,
 * and import from a filename plus file text returning a dialog view model. It also covers rename
 * and delete, favourites and collections, a target FTP, a route link and two syncs. Most calls
 * take an int id and an optional CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Search;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.Search.Model;

namespace Sydenor.Backend.Workout {
    
    public interface IWorkoutManager {
        
        Task<SearchResult> SearchAsync(SearchQuery query, CancellationToken ct = default);

        Task<IReadOnlyList<SearchTagGroup>> GetTagsAsync(CancellationToken ct = default);

        Task<IReadOnlyList<WorkoutOverview>> GetWorkoutsAsync(IReadOnlyList<int> ids, CancellationToken ct = default);
        
        Task<WorkoutDetail> GetWorkoutAsync(int workoutId, CancellationToken ct = default);
        
        Task<ImportWorkoutDialogViewModel> ImportWorkoutAsync(string filename, string importFile, CancellationToken ct = default);
        
        Task UpdateWorkoutAsync(int workoutId, string newName, string description, CancellationToken ct = default);

        Task DeleteWorkoutAsync(int workoutId, CancellationToken ct = default);

        Task AddWorkoutToFavouriteCollection(int workoutId, CancellationToken ct = default);

        Task RemoveWorkoutFromFavouriteCollection(int workoutId, CancellationToken ct = default);

        /// <summary>
        /// Collections are addressed by slug, and several workout ids can be removed in one call.
        /// </summary>
        Task RemoveWorkoutsFromCollection(string collectionSlug, IEnumerable<int> workoutIds, CancellationToken ct = default);

        /// <summary>
        /// These three synchronous members set, clear and read a target FTP; GetTargetFtp's
        /// optional workoutFtpOverride defaults to null.
        /// </summary>
        void SetFtpTestsTargetFtp(int ftp);

        void ClearTargetFtp();
        
        int GetTargetFtp(int? workoutFtpOverride = null);

        /// <summary>
        /// Takes the workout id as a string, unlike the int ids elsewhere, and has no
        /// CancellationToken.
        /// </summary>
        Task UpdateRouteForWorkout(string workoutId, int routeId);

        Task WorkoutCollectionsExternalSync(string providerId, CancellationToken ct = default);

        Task SyncWorkoutOfTheDayAsync(CancellationToken ct = default);
    }
}
