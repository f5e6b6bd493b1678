/*
 * Wraps an ActivityBackupController component so the orchestrator can drive it. Init creates a new
 * GameObject and attaches the component, and StartMonitoring, StopMonitoring and ForceBackup pass
 * the training on to it. Dispose destroys that GameObject. Init must run before any of the
 * forwarding calls, because until then backupController is null.
 */
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Common.Training;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class ActivityBackupOrchestratedController : IOrchestratedController
    {
        private ActivityBackupController backupController;

        public void Init()
        {
            var backupControllerObject = new GameObject("ActivityBackupController");
            backupController = backupControllerObject.AddComponent<ActivityBackupController>();
        }

        public void StartMonitoring(ITraining training)
        {
            backupController.StartMonitoring(training);
        }

        public void StopMonitoring()
        {
            backupController.StopMonitoring();
        }

        public void ForceBackup(ITraining training)
        {
            backupController.ForceBackup(training);
        }

        public void Dispose()
        {
            // Covers a Dispose without an earlier Init, when there is no GameObject to destroy.
            if (backupController == null)
            {
                return;
            }

            UnityEngine.Object.Destroy(backupController.gameObject);
        }

    }
}
