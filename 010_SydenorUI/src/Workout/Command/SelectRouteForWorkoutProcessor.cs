/*
 * Handles a route-selection command by asking the workout manager to save the chosen route for the
 * workout, without blocking the caller. A failure reported as an API error with code "400", or an
 * InvalidOperationException, is shown to the user as an error toast. Any other API error is
 * rethrown.
 */
using PeldaRia.Utils.Threading;
namespace Sydenor.UI.Workout.Command
{
    using System;
    using System.Threading.Tasks;
    using Sydenor.Backend.Workout;
    using Sydenor.UI.Sys.AppCommand;
    using global::PeldaRia.Utils.Threading;
    using SoldeTia.Bff.Client.Model.Exceptions;
    using Sydenor.Backend.Translation;
    using Sydenor.UI.UIToolkit.Toasts;
    using Sydenor.UI.Common.Styles;

    public class SelectRouteForWorkoutProcessor : AppCommandProcessorBase<SelectRouteForWorkoutCommand>
    {
        private readonly IWorkoutManager workoutManager;

        public SelectRouteForWorkoutProcessor(IWorkoutManager workoutManager)
        {
            this.workoutManager = workoutManager ?? throw new ArgumentNullException(nameof(workoutManager));
        }
        
        public override void Process(SelectRouteForWorkoutCommand command)
        {
            // Starts the update and returns at once, so the command dispatcher does not wait for
            // the network call.
            ProcessAsync(command).AsyncCall();
        }

        private async Task ProcessAsync(SelectRouteForWorkoutCommand command)
        {
            try
            {
                await workoutManager.UpdateRouteForWorkout(command.WorkoutId, command.RouteId);
            }
            catch (BffApiErrorException ex)
            {
                if (ex.Error.Code == "400")
                {
                    new Toast(I18n.Get("WorkoutRouteSelectionFailed"), ToastStyle.Error).Show(null, true);
                    return;
                }

                // Only the "400" code gets a toast. Other API errors keep their original stack
                // trace.
                throw;
            }
            catch (InvalidOperationException)
            {
                new Toast(I18n.Get("WorkoutRouteSelectionFailed"), ToastStyle.Error).Show(null, true);
            }
        }
    }
}
