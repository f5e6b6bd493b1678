/*
 * Decides before a ride whether a route's video can be used by comparing the route's available
 * video generations, and the one already downloaded, against SupportedGeneration. SetRoute stores
 * the lowest and highest generation for a route and shows the incompatible-video dialog at once
 * when even the lowest is too new. CheckVideoCompatibility later reuses those stored bounds to
 * choose one of three dialogs. Each dialog's Lifetime task is awaited, and its result opens the
 * update screen or store, starts a download, or lets the ride go ahead. The static overload runs
 * only the blocking check and needs no stored state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Route.Video;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Route.Content;
using Sydenor.UI.Sys.Video.Command;
using Sydenor.UI.UIToolkit.Common.Dialogs;

namespace Sydenor.UI.Route.Content.ControlComponents
{
    public class TrainingCheckVideoControlComponent
    {
        /// <summary>
        /// A lowest available generation above this blocks the ride; a highest above it only offers
        /// an update.
        /// </summary>
        private const int SupportedGeneration = 2;

        private readonly RouteVideoManager videoManager;
        private int? lowestAvailableVideoGeneration;
        private int? highestAvailableVideoGeneration;

        /// <summary>
        /// Read fresh on each access; null when the video manager has no info for the current
        /// route.
        /// </summary>
        private int? DownloadedVideoGeneration => videoManager.GetVideoInfo(routeId)?.Generation;

        /// <summary>
        /// Starts at -1 so that a first SetRoute call with any other id is not skipped by the
        /// same-route check.
        /// </summary>
        private int routeId = -1;

        public TrainingCheckVideoControlComponent()
        {
            videoManager = IoC.Get<RouteVideoManager>();
        }


        public static async Task<bool> CheckVideoCompatibility(int routeId, HashSet<int> availableVideoGenerations)
        {
            if (availableVideoGenerations is null || availableVideoGenerations.Count == 0)
            {
                return true;
            }

            var lowestAvailableVideoGeneration = availableVideoGenerations.Min();

            // With {1, 3} a generation-1 video exists and the check passes; with {3, 4} none is at
            // or below 2, so the dialog shows and false is returned.
            if (SupportedGeneration < lowestAvailableVideoGeneration)
            {
                var dialog = new IncompatibleVideoDialog(routeId);
                Screens.ShowUitkDialog(dialog);

                var result = await dialog.Lifetime.Task;
                // Matches only when the dialog ended with the Update value; any other result falls
                // through, and the method still returns false.
                if (result is IncompatibleVideoDialog.Result and IncompatibleVideoDialog.Result.Update)
                {
                    UIController.Instance.OpenUpdateScreenOrStore();
                }

                return false;
            }

            return true;
        }

        public async Task SetRoute(int routeId, HashSet<int> availableVideoGenerations)
        {
            // A repeated call for the same route returns early, so the bounds are not recomputed
            // and the dialog is not shown again.
            if (routeId == this.routeId) return;
            this.routeId = routeId;
            lowestAvailableVideoGeneration = availableVideoGenerations is { Count: > 0 } ? availableVideoGenerations.Min() : null;
            highestAvailableVideoGeneration = availableVideoGenerations is { Count: > 0 } ? availableVideoGenerations.Max() : null;

            if (SupportedGeneration < lowestAvailableVideoGeneration)
            {
                await ShowIncompatibleVideoDialog();
            }
        }

        /// <summary>
        /// The first matching check decides. With SupportedGeneration 2, {1, 3} gives the
        /// better-video dialog, {1, 2} with generation 1 downloaded gives the download dialog, and
        /// a null bound makes its lifted comparison false, so that check is skipped. Passing true
        /// keeps only the blocking check.
        /// </summary>
        public async Task<bool> CheckVideoCompatibility(bool onlyShowIncompatibleDialog = false)
        {
            if (lowestAvailableVideoGeneration.HasValue
                && SupportedGeneration < lowestAvailableVideoGeneration.Value)
            {
                await ShowIncompatibleVideoDialog();
                return false;
            }

            if (!onlyShowIncompatibleDialog
                && highestAvailableVideoGeneration.HasValue
                && SupportedGeneration < highestAvailableVideoGeneration.Value)
            {
                return await ShowUpdateForBetterVideoDialog();
            }

            if (!onlyShowIncompatibleDialog
                && DownloadedVideoGeneration.HasValue
                && DownloadedVideoGeneration < highestAvailableVideoGeneration)
            {
                return await ShowDownloadBetterVideoDialog();
            }

            return true;
        }

        private async Task ShowIncompatibleVideoDialog()
        {
            var dialog = new IncompatibleVideoDialog(routeId);
            Screens.ShowUitkDialog(dialog);

            var result = await dialog.Lifetime.Task;
            if (result is IncompatibleVideoDialog.Result
                and IncompatibleVideoDialog.Result.Update)
            {
                UIController.Instance.OpenUpdateScreenOrStore();
            }
        }

        private async Task<bool> ShowUpdateForBetterVideoDialog()
        {
            var dialog = new BetterVideoAvailableDialog(routeId);
            Screens.ShowUitkDialog(dialog);

            var result = await dialog.Lifetime.Task;
            if (result is BetterVideoAvailableDialog.Result and BetterVideoAvailableDialog.Result.Update)
            {
                UIController.Instance.OpenUpdateScreenOrStore();
            }
            // True only for RideAnyway; choosing Update opens the store and still returns false.
            return result is BetterVideoAvailableDialog.Result and BetterVideoAvailableDialog.Result.RideAnyway;
        }

        private async Task<bool> ShowDownloadBetterVideoDialog()
        {
            var dialog = new DownloadBetterVideoDialog(routeId);
            Screens.ShowUitkDialog(dialog);

            var result = await dialog.Lifetime.Task;
            if (result is DownloadBetterVideoDialog.Result and DownloadBetterVideoDialog.Result.Download)
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new StartVideoDownloadCommand(routeId));
            }

            return result is DownloadBetterVideoDialog.Result and DownloadBetterVideoDialog.Result.RideAnyway;
        }
    }
}
