using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Search;
using Sydenor.Backend.User;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Workout.Search;
using Sydenor.Backend.Workout.Search.Model;
using Sydenor.Backend.Workout.WorkoutCollection;

namespace Sydenor.Backend.Workout
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using SoldeTia.Bff.Client;
    using global::PeldaRia.Utils;

    /// <summary>
    /// <see cref="IWorkoutManager"/> implementation which redirects to the BFF.
    /// </summary>
    public class WorkoutManager : EventAggregatorSubscriber, IWorkoutManager
    {
        private readonly IUserProfileManager userProfileManager;
        private readonly IRouteManager routeManager;
        private readonly IBffWorkoutsClient workoutsClient;
        private readonly string favouriteCollectionSlug;

        /// <summary>
        /// A value of -1 marks the target as unset; any value that fails MmdFtp.IsValid makes
        /// GetTargetFtp fall through to its next source.
        /// </summary>
        private int targetFtp = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkoutManager"/> class.
        /// </summary>
        public WorkoutManager(IBffWorkoutsClient workoutsClient, IUserProfileManager userProfileManager, IRouteManager routeManager) : base(null, true)
        {
            this.userProfileManager = userProfileManager ?? throw new ArgumentNullException(nameof(userProfileManager));
            this.workoutsClient = workoutsClient ?? throw new ArgumentNullException(nameof(workoutsClient));
            this.routeManager = routeManager ?? throw new ArgumentNullException(nameof(routeManager));
            // Requires GetUser() to return a user at construction time; the favourite slug is
            // fixed for the life of this instance.
            this.favouriteCollectionSlug = WorkoutCollectionUtils.GetFavouriteCollectionSlug(userProfileManager.GetUser().FirebaseUid);
        }

        /// <summary>
        /// Sets the target FTP to be used for workout's FTP test sessions.
        /// </summary>
        /// <param name="ftp">The target FTP.</param>
        public void SetFtpTestsTargetFtp(int ftp)
        {
            targetFtp = ftp;
            // Subscribers are told about the new target on a background thread, which is why
            // handlers must not assume they run on the UI thread.
            messenger.PublishOnBackgroundThread(new TestTargetFtpChangedMessage(ftp));
        }

        public void ClearTargetFtp()
        {
            targetFtp = -1;
        }
      
        /// <summary>
        /// Gets the grouped tags asynchronous.
        /// </summary>
        /// <param name="ct">The cancellation token.</param>
        /// <returns></returns>
        public async Task<IReadOnlyList<SearchTagGroup>> GetTagsAsync(CancellationToken ct = default)
        {
            var tagsContractData = await this.workoutsClient.GetWorkoutTagsAsync(ct).ConfigureAwait(false);
            return tagsContractData.Select(SearchTagGroup.FromTagsContract).ToList();
        }

        /// <summary>
        /// Asynchronously gets multiple workouts.
        /// </summary>
        /// <param name="ids">The workout IDs.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The workouts.</returns>
        public async Task<IReadOnlyList<WorkoutOverview>> GetWorkoutsAsync(IReadOnlyList<int> ids, CancellationToken ct = default)
        {
            // A null or empty ids list returns an empty list without calling the backend.
            if (ids.IsNullOrEmpty())
            {
                return new List<WorkoutOverview>();
            }
            
            var contracts = await this.workoutsClient.GetWorkoutsAsync(string.Join(",", ids), ct).ConfigureAwait(false);
            return contracts.ToOverviewsList();
        }

        /// <summary>
        /// Asynchronously gets a single workout.
        /// </summary>
        /// <param name="workoutId">The workout ID.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The workout.</returns>
        public async Task<WorkoutDetail> GetWorkoutAsync(int workoutId, CancellationToken ct = default)
        {
            var workoutContractData = await this.workoutsClient.GetWorkoutDetailAsync(workoutId, ct).ConfigureAwait(false);

            // A null Collections value counts as not favourite.
            var isFavorite = workoutContractData.Collections?.Contains(favouriteCollectionSlug) ?? false;
            var workoutViewModel = new WorkoutDetail(workoutContractData, isFavorite);

            // For 20-minute FTP tests, the segment targets are overwritten from the current target
            // FTP.
            return workoutViewModel.WorkoutType == WorkoutType.FtpTest20Minutes
                ? this.UpdateCustomTargetFtpWorkout(workoutViewModel)
                : workoutViewModel;
        }

        /// <summary>
        /// Asynchronously import a workout file.
        /// </summary>
        /// <param name="filename">The file name.</param>
        /// <param name="importFileContent">The content of the file.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>the workout.</returns>
        public async Task<ImportWorkoutDialogViewModel> ImportWorkoutAsync(string filename, string importFileContent, CancellationToken ct = default)
        {
            // The text is sent as UTF-8 bytes; the stream is disposed once the upload has been
            // awaited.
            using var ms = new MemoryStream(Encoding.UTF8.GetBytes(importFileContent));
            var result = await this.workoutsClient.ImportWorkoutAsync(filename, ms, "multipart/form-data", ct).ConfigureAwait(false);
            return new ImportWorkoutDialogViewModel
            {
                Name = result.Name,
                Description = result.Description,
                Segments = result.Segments?.Select(s => new WorkoutSegment(s)).ToList() ?? new List<WorkoutSegment>(),
                WorkoutId = result.WorkoutId
            };
        }

        /// <summary>
        /// Asynchronously updates a workout.
        /// </summary>
        /// <param name="workoutId">The workout identifier.</param>
        /// <param name="newName">The workout's new name.</param>
        /// <param name="description">The workout's new description.</param>
        /// <param name="ct">The cancellation token.</param>
        public async Task UpdateWorkoutAsync(int workoutId, string newName, string description, CancellationToken ct = default)
        {
            await this.workoutsClient.UpdateWorkoutAsync(workoutId, newName, description, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Asynchronously deletes a workout.
        /// </summary>
        /// <param name="workoutId">The workout identifier.</param>
        /// <param name="ct">The cancellation token.</param>
        public async Task DeleteWorkoutAsync(int workoutId, CancellationToken ct = default)
        {
            await this.workoutsClient.DeleteWorkoutAsync(workoutId, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Adds the specified workout to the favourite collection.
        /// </summary>
        /// <param name="workoutId">The workout identifier.</param>
        /// <param name="ct"></param>
        public async Task AddWorkoutToFavouriteCollection(int workoutId, CancellationToken ct = default)
        {
            await AddWorkoutToCollection(favouriteCollectionSlug, new[] { workoutId }, ct);
        }

        /// <summary>
        /// Removes the specified workout from the favourite collection.
        /// </summary>
        /// <param name="workoutId">The workout identifier.</param>
        /// <param name="ct"></param>
        public async Task RemoveWorkoutFromFavouriteCollection(int workoutId, CancellationToken ct = default)
        {
            await RemoveWorkoutsFromCollection(favouriteCollectionSlug, new[] { workoutId }, ct);
        }

        /// <summary>
        /// Removes the specified workouts from the specified collection.
        /// </summary>
        /// <param name="collectionSlug">The collection slug.</param>
        /// <param name="workoutIds">The workout identifiers.</param>
        /// <param name="ct"></param>
        public async Task RemoveWorkoutsFromCollection(string collectionSlug, IEnumerable<int> workoutIds, CancellationToken ct = default)
        {
            // A null workoutIds value passes null as the removal list.
            var removeWorkouts = workoutIds?.Select(id => id.ToString()).ToArray();
            await workoutsClient.UpdateWorkoutCollectionAsync(collectionSlug, null, removeWorkouts, ct).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Adds the workouts to specified collection.
        /// </summary>
        /// <param name="collectionSlug">The collection slug.</param>
        /// <param name="workoutIds">The workout ids to add to specified collection.</param>
        /// <param name="ct"></param>
        private async Task AddWorkoutToCollection(string collectionSlug, IEnumerable<int> workoutIds, CancellationToken ct = default)
        {
            var addWorkouts = workoutIds?.Select(id => id.ToString()).ToArray();
            await this.workoutsClient.UpdateWorkoutCollectionAsync(collectionSlug, addWorkouts, null, ct).ConfigureAwait(false);
        }

        private WorkoutDetail UpdateCustomTargetFtpWorkout(WorkoutDetail workout)
        {
            if (workout?.WorkoutType != WorkoutType.FtpTest20Minutes)
            {
                throw new ArgumentException("Workout is not a 20 minutes FTP test.", nameof(workout));
            }

            // FTP priority: the explicit test target, then the workout's override, then the
            // profile FTP. For example, 250 W gives 262.5 W for test segments and 125 W for the
            // others.
            var ftp = GetTargetFtp(workout.FtpOverride);
            foreach (var segment in workout.Intervals)
            {
                if (segment.IsTestSegment)
                {
                    // Maximized test effort (105% of FTP)
                    segment.SetPrimaryValue(ftp * 1.05f);
                }
                else
                {
                    // Warm-up & cool-down (50% of FTP)
                    segment.SetPrimaryValue(ftp * 0.50f);
                }
            }

            return workout;
        }

        public async Task UpdateRouteForWorkout(string workoutId, int routeId)
        {
            // The control workout has no numeric id and is handled locally. Any other id must
            // parse as an int, or int.Parse throws FormatException.
            if(workoutId == "control-workout"){
                await UpdateRouteForControlWorkout(routeId);
                return;
            }
            
            var parsedWorkoutId = int.Parse(workoutId);
            await this.workoutsClient.UpdateRouteForWorkoutAsync(parsedWorkoutId, routeId).ConfigureAwait(false);
        }
        
        /// <see cref="IWorkoutManager.WorkoutCollectionsExternalSync"/>
        public async Task WorkoutCollectionsExternalSync(string providerId, CancellationToken ct = default)
        {
            await workoutsClient.ExternalSyncWorkoutsAsync(providerId, ct);
        }

        /// <see cref="IWorkoutManager.SyncWorkoutOfTheDayAsync"/>
        public async Task SyncWorkoutOfTheDayAsync(CancellationToken ct = default)
        {
            await workoutsClient.SyncWorkoutOfTheDayAsync(ct);
        }

        /// <summary>
        /// Each candidate is used only if MmdFtp.IsValid accepts it; the profile FTP is returned
        /// without that check.
        /// </summary>
        public int GetTargetFtp(int? workoutFtpOverride = null)
        {
            if (UserConstants.MmdFtp.IsValid(this.targetFtp))
            {
                return this.targetFtp;
            }

            if (workoutFtpOverride.HasValue && UserConstants.MmdFtp.IsValid(workoutFtpOverride.Value))
            {
                return workoutFtpOverride.Value;
            }

            return this.userProfileManager.GetUser().Ftp;
        }

        /// <summary>
        /// Searches for workouts asynchronously.
        /// </summary>
        /// <param name="query">The workout search query parameters</param>
        /// <param name="ct">The cancellation token</param>
        /// <returns>The search result</returns>
        public async Task<SearchResult> SearchAsync(SearchQuery query, CancellationToken ct = default)
        {
            var searchWrapper = await this.workoutsClient.SearchWorkoutsAsync(query.SearchTerm,
                query.MinDurationSeconds,
                query.MaxDurationSeconds,
                query.SearchRange,
                query.Tags,
                query.Offset,
                query.Limit,
                ct);

            var contracts = searchWrapper?.Items;
            var totalCount = searchWrapper?.TotalCount;

            // Null or empty items give an empty list; a missing wrapper gives a null total and a
            // null header.
            return new SearchResult(contracts.IsNullOrEmpty()
                    ? new List<IContentData>()
                    : contracts?.Select(i => i.ToContentData())?.ToList(),
                totalCount,
                searchWrapper?.ResultsHeaderTitle);
        }

        private async Task UpdateRouteForControlWorkout(int routeId)
        {
            var routeDetail = await routeManager.GetRouteDetailAsync(routeId);
            
            // Throws before any message is sent, so a non-video route never reaches subscribers.
            if (!routeDetail.IsVideoRoute)
            {
                throw new InvalidOperationException("Control workout route must be a video route.");
            }
            
            messenger?.PublishOnBackgroundThread(new ControlWorkoutRouteChangedMessage(routeId, routeDetail.RouteOverview.Name));
        }
    }
}
