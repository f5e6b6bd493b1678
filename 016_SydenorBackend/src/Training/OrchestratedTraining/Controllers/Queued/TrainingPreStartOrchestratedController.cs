/*
 * A queued step that raises TrainingPreStartReached on its first update and completes right away.
 * Later updates return true without raising the event again.
 */
using System;
using PeldaRia.Utils;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class TrainingPreStartOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable, IDisposable
    {
        private bool wasTriggered;

        public event Action TrainingPreStartReached;

        public bool OrchestratedQueuedUpdate()
        {
            if (wasTriggered)
                return true;

            wasTriggered = true;
            TrainingPreStartReached.SafeInvoke(handler => handler());

            return true;
        }

        /// <summary>
        /// Clears all subscribers so the step holds no handler references after disposal.
        /// </summary>
        public void Dispose()
        {
            TrainingPreStartReached = null;
        }
    }
}
