using Sydenor.Backend.Route;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Training.Command;

namespace Sydenor.UI.Training.Command
{
    /// <summary>
    /// Adds no behaviour of its own and runs as a StartTrainingCommand.
    /// </summary>
    public class StartTutorialCommand : StartTrainingCommand
    {
        /// <summary>
        /// Without a route the tutorial rides the default tutorial route.
        /// </summary>
        public StartTutorialCommand(int? routeId = null)
            : base(new TrainingPrepareSettingsData { RouteId = routeId ?? DefaultRoute.TutorialRouteId, Tutorial = true })
        {
        }
    }
}
