/*
 * Creates a GameObject holding a SimulatorNotificationController when Init is called, and destroys
 * that GameObject on Dispose.
 */
using System;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.Common.Training;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class SimulatorNotificationOrchestratedController : IOrchestratedController
    {
        private SimulatorNotificationController simulatorNotificationController;

        public void Init()
        {
            var go = new GameObject(nameof(SimulatorNotificationOrchestratedController));
            simulatorNotificationController = go.AddComponent<SimulatorNotificationController>();
        }

        public void Dispose()
        {
            // If Dispose runs before Init, the field is still null and nothing is destroyed.
            if (simulatorNotificationController != null)
            {
                UnityEngine.Object.Destroy(simulatorNotificationController.gameObject);
            }
        }
    }
}
