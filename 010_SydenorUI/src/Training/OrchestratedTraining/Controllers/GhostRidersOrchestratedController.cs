/*
 * Drives ghost riders on a route training. The constructor creates the GhostRidersController with
 * the starting count and subscribes to local settings messages. Each OrchestratedUpdate forwards
 * to the controller's Update unless PauseUpdate has been called; ResumeUpdate turns updates back
 * on.
 */
using Caliburn.Micro;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Training.GhostRiders;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class GhostRidersOrchestratedController :
        IOrchestratedController,
        IOrchestratedUpdatable,
        IHandle<UserSettingsLocalChangedMessage>
    {
        public GhostRidersOrchestratedController(RouteTraining routeTraining, IEventAggregator messenger, int ghostRiderCount, bool isCountLocked)
        {
            ghostRidersController = new GhostRidersController(routeTraining)
            {
                GhostRidersCount = ghostRiderCount
            };

            this.messenger = messenger;
            this.isCountLocked = isCountLocked;

            messenger.Subscribe(this);
        }

        private readonly IGhostRidersController ghostRidersController;
        private readonly IEventAggregator messenger;
        private readonly bool isCountLocked;

        /// <summary>
        /// Starts true, so updates run from the first call until PauseUpdate is called.
        /// </summary>
        private bool shouldUpdate = true;

        public void PauseUpdate()
        {
            shouldUpdate = false;
        }
        
        public void ResumeUpdate()
        {
            shouldUpdate = true;
        }

        public void OrchestratedUpdate()
        {
            if (!shouldUpdate)
            {
                return;
            }

            ghostRidersController.Update();
        }

        public void Dispose()
        {
            // Stops local settings messages from reaching this controller after disposal.
            messenger.Unsubscribe(this);
        }

        public void Handle(UserSettingsLocalChangedMessage message)
        {
            // When the count is locked, the count given to the constructor stays fixed and local
            // settings changes are ignored. Otherwise each message replaces the count with the
            // user's ghost rider count.
            if (isCountLocked)
            {
                return;
            }

            ghostRidersController.GhostRidersCount = message.Data.GhostRiderCount;
        }
    }
}
