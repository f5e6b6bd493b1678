/*
 * Handles UpdateCollectionCommand by reading the collection slug and type from the address and
 * dispatching on them. In the local downloaded-routes collection, removed routes first have their
 * videos cancelled and deleted. Other route collections get both removals and reordering. Workout
 * collections get removals only, so NewSortOrder is ignored there. Backend updates are started
 * through AsyncCall without awaiting, so Process returns before they complete. Missing address
 * parameters are logged as warnings, and unknown types as errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.UI.Sys.AppCommand;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Common.Command
{
    public class UpdateCollectionProcessor: AppCommandProcessorBase<UpdateCollectionCommand>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        private readonly IRouteManager routeManager;
        private readonly RouteVideoManager videoManager;
        private readonly IWorkoutManager workoutManager;

        public UpdateCollectionProcessor(IRouteManager routeManager, RouteVideoManager videoManager, IWorkoutManager workoutManager)
        {
            this.routeManager = routeManager ?? throw new ArgumentNullException(nameof(routeManager));
            this.videoManager = videoManager ?? throw new ArgumentNullException(nameof(videoManager));
            this.workoutManager = workoutManager ?? throw new ArgumentNullException(nameof(workoutManager));
        }

        public override void Process(UpdateCollectionCommand command)
        {
            // Returns early only when both arrays are empty; a workout command carrying just a new
            // order still continues, then has nothing to remove.
            if (command.ContainersToRemove.Length == 0 && command.NewSortOrder.Length == 0)
            {
                return;
            }

            if (!command.CollectionAddress.TryGetParameter("collection-slug", out string collectionSlug))
            {
                Log.Warn("The collection slug is not set. The collection slug is required to remove items from collection.");
                return;
            }

            if (!command.CollectionAddress.TryGetParameter("collection-type", out string collectionType))
            {
                Log.Warn("The collection type is not set. The collection type is required to remove items from collection.");
                return;
            }

            switch (collectionType)
            {
                // The guarded case must come before the plain "Route" case, because a switch takes
                // the first case that matches.
                case "Route" when collectionSlug == "custom-local-downloaded-routes-slug":
                    RemoveRouteFromDownloaded(collectionSlug, command.ContainersToRemove);
                    break;
                case "Route":
                    ProcessRoutesCollection(collectionSlug, command);
                    break;
                case "Workout":
                    ProcessWorkoutsCollection(collectionSlug, command.ContainersToRemove);
                    break;
                default:
                    Log.Error($"Unsupported collection type: {collectionType}");
                    break;
            }
        }

        private void ProcessWorkoutsCollection(
            string slug,
            IEnumerable<Backend.ContentProvider.Container.ITileContainer> containersToRemove)
        {
            // Only WorkoutTileContainer items count; containers of any other kind are silently
            // skipped.
            var workoutsToRemove = containersToRemove.OfType<WorkoutTileContainer>().Select(c => c.Data.Id);

            workoutManager.RemoveWorkoutsFromCollection(slug, workoutsToRemove.ToArray())
                .AsyncCall(memberName: nameof(ProcessWorkoutsCollection));
        }

        private void ProcessRoutesCollection(
            string slug,
            UpdateCollectionCommand command)
        {
            var idsToRemove =
                    command.ContainersToRemove?
                        .OfType<RouteTileContainer>()
                        .Select(c => c.Data.RouteId)
                        .ToArray();

            // Routes being removed are filtered out of the new order. For example, removing [A]
            // with order [B, A, C] sends [B, C].
            var newIds =
                    command.NewSortOrder?
                        .OfType<RouteTileContainer>()
                        .Select(c => c.Data.RouteId)
                        .Where(id => idsToRemove == null || !idsToRemove.Contains(id))
                        .ToArray();

            // Both lists can end up empty after filtering, for example when every container is a
            // non-route kind, and then no backend call is made.
            if (idsToRemove.IsNullOrEmpty() && newIds.IsNullOrEmpty())
            {
                return;
            }

            // Empty lists are passed as null rather than as empty arrays.
            routeManager.UpdateCollectionAsync(
                    slug,
                    null,
                    !idsToRemove.IsNullOrEmpty() ? idsToRemove : null,
                    !newIds.IsNullOrEmpty() ? newIds : null)
                .AsyncCall(memberName: nameof(ProcessRoutesCollection));
        }

        private void RemoveRouteFromDownloaded(string slug, IEnumerable<Backend.ContentProvider.Container.ITileContainer> containersToRemove)
        {
            var idsToDelete = containersToRemove.OfType<RouteTileContainer>().Select(c => c.Data.RouteId).ToArray();
            if (!idsToDelete.Any())
            {
                return;
            }

            foreach (var routeId in idsToDelete)
            {
                // A running download is cancelled before its video is deleted.
                if (videoManager.GetVideoDownloadStatus(routeId) == RouteVideoDownloadStatus.Running)
                {
                    videoManager.CancelVideoDownload(routeId);
                }
                videoManager.DeleteVideo(routeId);
            }

            routeManager.UpdateCollectionAsync(
                    slug,
                    null,
                    idsToDelete)
                .AsyncCall(memberName: nameof(RemoveRouteFromDownloaded));
        }
    }
}
