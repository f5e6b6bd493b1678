/*
 * Pauses a route training when the app reports a pause and resumes it afterwards, but only when
 * this class did the pausing. Init creates a GameObject carrying PauseAppObserver and subscribes
 * to its PauseStateChanged event. Dispose unsubscribes and destroys that object. No pause signal
 * is handled before Init runs.
 */
using System;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using UnityEngine;


namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class RouteTrainingBackgroundPauseOrchestratedController : IOrchestratedController
    {
        private readonly RouteTrainingOrchestratedController trainingController;
        private PauseAppObserver pauseAppObserver;
        /// <summary>
        /// True only while a pause made by this class is outstanding, which keeps a training the
        /// user paused earlier from being resumed here.
        /// </summary>
        private bool resumeTrainingOnForeground;

        public RouteTrainingBackgroundPauseOrchestratedController(RouteTrainingOrchestratedController trainingController)
        {
            this.trainingController = trainingController;
        }

        public void Init()
        {
            var go = new GameObject(nameof(RouteTrainingBackgroundPauseOrchestratedController));
            pauseAppObserver = go.AddComponent<PauseAppObserver>();

            pauseAppObserver.PauseStateChanged += ToggleTrainingPause;
        }

        /// <summary>
        /// Example: the user pauses, then the app pauses, so IsPaused is already true and the flag
        /// stays false; when the app returns, nothing resumes and the training stays paused.
        /// </summary>
        private void ToggleTrainingPause(bool isPaused)
        {
            if (isPaused)
            {
                if (!trainingController.RouteTraining.IsPaused)
                {
                    trainingController.TryPauseTraining();
                    this.resumeTrainingOnForeground = true;
                }
            }
            else if (this.resumeTrainingOnForeground)
            {
                trainingController.TryResumeTraining();
                this.resumeTrainingOnForeground = false;
            }
        }

        public void Dispose()
        {
            // Null when Init never ran, in which case there is nothing to release.
            if (pauseAppObserver != null)
            {
                pauseAppObserver.PauseStateChanged -= ToggleTrainingPause;
                UnityEngine.Object.Destroy(pauseAppObserver.gameObject);
            }
        }
    }

    /// <summary>
    /// Component whose only member is the pause event that the controller above listens to.
    /// </summary>
    public class PauseAppObserver : MonoBehaviour
    {
        public event Action<bool> PauseStateChanged;
    }
}
