/*
 * Connects the shared InputController's lap, screenshot and kudos events to the orchestrated
 * controllers that act on them. Each Add method stores its target controller and subscribes one
 * private handler. The handlers forward to whichever controller is stored, and Dispose detaches
 * all three handlers from InputController.Instance.
 */
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class InputOrchestratedController : Backend.Training.OrchestratedTraining.IOrchestratedController
    {
        private RouteTrainingOrchestratedController routeTrainingController;
        private SnapshotsOrchestratedController snapshotsController;
        private KudosOrchestratedController kudosController;

        public void AddCreateLapHandler(RouteTrainingOrchestratedController routeTrainingController)
        {
            this.routeTrainingController = routeTrainingController;

            var inputController = InputController.Instance;
            // Removing before adding keeps a single subscription when an Add method is called more
            // than once; a later call only replaces the stored controller.
            inputController.CreateLap -= TryCreateLap;
            inputController.CreateLap += TryCreateLap;
        }

        public void AddTakeSnapshotHandler(SnapshotsOrchestratedController snapshotsController)
        {
            this.snapshotsController = snapshotsController;
            
            var inputController = InputController.Instance;
            inputController.Screenshot -= TakeSnapshot;
            inputController.Screenshot += TakeSnapshot;
        }

        public void AddSendKudosHandler(KudosOrchestratedController kudosController)
        {
            this.kudosController = kudosController;
            
            var inputController = InputController.Instance;
            inputController.Kudos -= SendKudos;
            inputController.Kudos += SendKudos;
        }

        private void TryCreateLap()
        {
            routeTrainingController?.TryCreateLap();
        }

        private void TakeSnapshot()
        {
            // The screenshot task is started but not awaited, so the input event returns before
            // the screenshot finishes.
            snapshotsController?
                .TakeManualScreenshotAsync()
                .AsyncCall(memberName: nameof(TakeSnapshot));
        }

        private void SendKudos()
        {
            kudosController?.SendKudos(MPCommon.Messages.KudosType.Kudos);
        }

        public void Dispose()
        {
            // Removing a handler that was never added leaves a C# event unchanged, so Dispose also
            // works when some Add methods were never called.
            var inputController = InputController.Instance;
            inputController.CreateLap -= TryCreateLap;
            inputController.Screenshot -= TakeSnapshot;
            inputController.Kudos -= SendKudos;
        }
    }
}
