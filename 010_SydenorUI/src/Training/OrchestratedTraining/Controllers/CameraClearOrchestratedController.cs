/*
 * Makes the main camera clear to solid black for as long as this controller lives. The constructor
 * records the camera's current clear flags and background colour before overwriting them, and
 * Dispose puts the recorded values back.
 */
using Sydenor.Backend.Training.OrchestratedTraining;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class CameraClearOrchestratedController : IOrchestratedController
    {
        private readonly Camera mainCamera;

        private readonly CameraClearFlags cameraClearFlagBackup;
        private readonly Color cameraBackgroundColorBackup;

        public CameraClearOrchestratedController(Camera mainCamera)
        {
            this.mainCamera = mainCamera;

            cameraClearFlagBackup = mainCamera.clearFlags;
            cameraBackgroundColorBackup = mainCamera.backgroundColor;

            mainCamera.clearFlags = CameraClearFlags.SolidColor;
            mainCamera.backgroundColor = Color.black;
        }

        public void Dispose()
        {
            // Skips the restore when the camera has already been destroyed.
            if (mainCamera == null)
            {
                return;
            }

            mainCamera.clearFlags = cameraClearFlagBackup;
            mainCamera.backgroundColor = cameraBackgroundColorBackup;
        }
    }
}
