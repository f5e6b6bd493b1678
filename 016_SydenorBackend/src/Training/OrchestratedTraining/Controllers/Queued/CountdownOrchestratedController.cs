/*
 * A queued step that subtracts the frame time on each update and raises CountdownUpdated with the
 * new value. It completes on the first update after the value has dropped below zero.
 * SetCountdownSeconds can reseed the value before or during the countdown.
 */
using System;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers.Queued
{
    public class CountdownOrchestratedController : IOrchestratedController, IOrchestratedQueuedUpdatable,
        IOrchestratedCountdownUpdater, IDisposable
    {
        public const float InitialCountdownSeconds = 3;

        private float countdownSeconds = InitialCountdownSeconds;

        public event Action<float> CountdownUpdated;

        public bool OrchestratedQueuedUpdate()
        {
            // The update that takes the value below zero still reports that negative value;
            // completion comes on the following update.
            if (countdownSeconds < 0)
                return true;

            countdownSeconds -= Time.deltaTime;
            CountdownUpdated.SafeInvoke(handler => handler(countdownSeconds));

            return false;
        }

        public void SetCountdownSeconds(float countdownSeconds)
        {
            this.countdownSeconds = countdownSeconds;
        }

        public void Dispose()
        {
            CountdownUpdated = null;
        }
    }
}
