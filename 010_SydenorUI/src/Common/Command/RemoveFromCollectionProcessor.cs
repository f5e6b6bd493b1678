/*
 * Removes tiles from a route or workout collection named by a command's address. Process reads the
 * collection slug and type from the address and sends the work to a workouts path, a server routes
 * path or a local routes path. Route paths keep only route tiles, logging any others, and the
 * local path also drops downloaded videos before updating the collection. The manager calls pass
 * their returned tasks to AsyncCall rather than awaiting them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Content.Container;
using Sydenor.Backend.Route.RouteCollection;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Workout;
using Sydenor.Backend.Workout.Content.Container;
using Sydenor.UI.Sys.AppCommand;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Common.Command
{
    public class RemoveFromCollectionProcessor : AppCommandProcessorBase<RemoveFromCollectionCommand>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IRouteManager routeManager;
        private readonly RouteVideoManager videoManager;
        private readonly IWorkoutManager workoutManager;

        public RemoveFromCollectionProcessor(IRouteManager routeManager, RouteVideoManager videoManager, IWorkoutManager workoutManager)
        {
            this.routeManager = routeManager ?? throw new ArgumentNullException(nameof(routeManager));
            this.videoManager = videoManager ?? throw new ArgumentNullException(nameof(videoManager));
            this.workoutManager = workoutManager ?? throw new ArgumentNullException(nameof(workoutManager));
        }

        public override void Process(RemoveFromCollectionCommand command)
        {
            // Nothing to remove means no manager call at all.
            if (command.ContainersToRemove.Length == 0)
            {
                return;
            }

            // A missing slug or type is logged as a warning and the command is dropped, not
            // thrown.
            if (!command.CollectionAddress.TryGetParameter("collection-slug", out string slug))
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
                // The guarded case must come before the plain Route case, or every route slug,
                // local ones included, would go to the server path.
                case "Route" when slug.StartsWith("local_"):
                    ProcessLocalRoutesCollection(slug, command.ContainersToRemove);
                    break;
                case "Route":
                    ProcessRoutesCollection(slug, command.ContainersToRemove);
                    break;
                case "Workout":
                    ProcessWorkoutsCollection(slug, command.ContainersToRemove);
                    break;
                default:
                    Log.Error($"Unsupported collection type: {collectionType}");
                    return;
            }
        }

        private void ProcessWorkoutsCollection(string slug, IEnumerable<ITileContainer> containersToRemove)
        {
            // Containers of any other type are silently left out here, unlike the route paths,
            // which log them.
            IEnumerable<int> workoutIds = containersToRemove
                .OfType<WorkoutTileContainer>()
                .Select(c => c.Data.Id);
            
            workoutManager.RemoveWorkoutsFromCollection(slug, workoutIds.ToArray()).AsyncCall();
        }

        private void ProcessRoutesCollection(string slug, IEnumerable<ITileContainer> containersToRemove)
        {
            List<int> routeIds = ExtractRouteIds(containersToRemove, nameof(ProcessRoutesCollection));
            // Skips the update when no route tiles remain after filtering.
            if (routeIds.Count == 0)
            {
                return;
            }

            routeManager.UpdateCollectionAsync(slug, null, routeIds).AsyncCall();
        }

        private void ProcessLocalRoutesCollection(string slug, IEnumerable<ITileContainer> containersToRemove)
        {
            RouteCollectionType collectionType = default;
            // Replace removes every "local_" occurrence, so "local_SyncedRoutes" becomes
            // "SyncedRoutes" before it is parsed as the enum.
            if (!EnumUtils<RouteCollectionType>.TryConvert(slug.Replace("local_", string.Empty), ref collectionType))
            {
                // Unlike the warnings in Process, a bad local slug throws to the caller.
                throw new ArgumentOutOfRangeException(nameof(slug), $"Invalid collection type: {slug}");
            }

            switch (collectionType)
            {
                // Only the synced routes collection can be changed locally; any other parsed value
                // throws.
                case RouteCollectionType.SyncedRoutes:
                    RemoveRouteFromDownloaded(slug, containersToRemove);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(collectionType), $"Unsupported collection type: {collectionType}");
            }
        }

        private void RemoveRouteFromDownloaded(string slug, IEnumerable<ITileContainer> itemsToRemoveAddresses)
        {
            List<int> routeIds = ExtractRouteIds(itemsToRemoveAddresses, nameof(RemoveRouteFromDownloaded));
            if (routeIds.Count == 0)
            {
                return;
            }

            foreach (var routeId in routeIds)
            {
                // A running download is cancelled before its video is deleted.
                if (videoManager.GetVideoDownloadStatus(routeId) == RouteVideoDownloadStatus.Running)
                {
                    videoManager.CancelVideoDownload(routeId);
                }

                videoManager.DeleteVideo(routeId);
            }

            // The collection update still uses the full slug, prefix included.
            routeManager.UpdateCollectionAsync(slug, null, routeIds).AsyncCall();
        }

        /// <summary>
        /// Keeps the containers' order and any duplicate IDs; each non-route container is logged
        /// with the caller's name and skipped.
        /// </summary>
        private static List<int> ExtractRouteIds(IEnumerable<ITileContainer> containers, string callerName)
		{
			var ids = new List<int>();
			foreach (ITileContainer container in containers)
			{
				if (container is RouteTileContainer routeTileContainer)
				{
					ids.Add(routeTileContainer.Data.RouteId);
				}
				else
				{
					Log.Error($"Invalid tile container type:{container.Address} in {callerName}.");
				}
			}
			return ids;
		}
    }
}
