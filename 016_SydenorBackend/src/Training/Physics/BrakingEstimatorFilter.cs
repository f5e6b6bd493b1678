/*
 * Smooths the estimator's time-to-event, so the countdown moves steadily instead of jumping with
 * each new raw estimate. It treats the countdown as a distance that shrinks at a starting speed of
 * 1 per second. On each update for the same event, it picks an acceleration that makes the
 * countdown reach zero exactly when the newest raw estimate would. Time comes from Unity's
 * Time.time, so all values are in game seconds.
 */
using UnityEngine;

namespace Sydenor.Backend.Training.Physics
{
    public class BrakingEstimatorFilter
    {
        private float estimationSpeed = 1f;
        
        private BrakingEstimator.BrakingEvent brakingEvent;

        /// <summary>
        /// Estimation distance. 
        /// But also referred as eventTime, which is the time until the braking starts or stops.
        /// </summary>
        private float estimationDistance;
        
        private float estimationAcceleration;

        private float lastTime;

        public float EventTime => estimationDistance;

        public void ResetEstimation(BrakingEstimator.BrakingEvent brakingEvent, float eventTime)
        {
            this.brakingEvent = brakingEvent;
            estimationDistance = eventTime;
            estimationSpeed = 1f;
            estimationAcceleration = 0f;
            lastTime = Time.time;
        } 

        public void UpdateEstimation(BrakingEstimator.BrakingEvent brakingEvent, float eventTime)
        {
            // A change of event or a zero time restarts the countdown at the new value. Once the
            // countdown has reached zero, it stays there until restarted.
            if (this.brakingEvent != brakingEvent || eventTime == 0)
            {
                ResetEstimation(brakingEvent, eventTime);
                return;
            }
            if (estimationDistance <= 0)
                return;
            
            float time = Time.time;
            float dt = time - lastTime;
            lastTime = time;

            float s = (estimationSpeed * dt + 0.5f * estimationAcceleration * dt * dt);

            estimationDistance -= s;

            estimationSpeed += estimationAcceleration * dt;

            if (estimationDistance <= 0)
            {
                estimationDistance = 0;
                estimationSpeed = 0;
                estimationAcceleration = 0f;
                return;
            }
            
            // The acceleration is chosen so that V·t + A·t²/2 equals the remaining value:
            // remaining 3, speed 1 and raw time 4 give A = 2(3 − 4)/16 = −0.125.
            float a = estimationDistance;
            float V = estimationSpeed;
            float t = eventTime;
            float eventAcceleration = 2 * (a - V * t) / ( t * t );
            estimationAcceleration = eventAcceleration;
        }

        /// <summary>
        /// Plain countdown for HasStoppedBraking at one unit per second; returns true once it has
        /// run out.
        /// </summary>
        public bool UpdateHasStoppedEvent()
        {
            if (estimationDistance <= 0)
            {
                return true;
            }
            float time = Time.time;
            float dt = time - lastTime;
            lastTime = time;

            estimationDistance -= dt;

            if (estimationDistance <= 0)
            {
                estimationDistance = 0;
                estimationSpeed = 0;
                estimationAcceleration = 0f;
                return true;
            }
            return false;
        }
    }
}
