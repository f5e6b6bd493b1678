/*
 * Moves the main rider along the route in three ways: jumping to another rider found by Firebase
 * UID, dragging to a chosen distance, and restoring a saved position. Each move writes
 * MainRider.RouteDistance directly and sets UsedTeleport. Two one-shot flags, read from the screen
 * settings, let the caller offer continue-riding and teleport-to-user only once per controller.
 * The static TryTeleportToUser coroutine retries a supplied teleport function, such as
 * SkipToRiderOptions, until it succeeds or runs out of attempts.
 */
using System;
using System.Collections;
using System.Linq;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.UI.Training.OrchestratedTraining.Controllers
{
    public class TeleportOrchestratedController : IOrchestratedController
    {
        protected static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        public bool UsedTeleport { get; private set; }
        public bool CanUsePinDrag => canUsePinDrag;

        private const int SkipToRiderDistanceLimit = 50;
        private const int SkipToRiderDistanceLimitFromFinish = 100;
        /// <summary>
        /// With 15 attempts and a 0.2 s wait after each failure, TryTeleportToUser takes about 3
        /// seconds before giving up.
        /// </summary>
        private const int MaxTeleportAttempts = 15;
        private const float TeleportAttemptInterval = 0.2f;

        private readonly RouteTrainingOrchestratedController trainingController;
        private readonly RouteTraining training;
        private readonly bool canUsePinDrag;

        /// <summary>
        /// Cleared on first read or by ResumeFromSavedPosition, so continue riding is offered at
        /// most once.
        /// </summary>
        private bool canUseContinueRiding;
        private bool canUseTeleportToUser;


        public TeleportOrchestratedController(
            RouteTrainingOrchestratedController trainingController,
            TrainingScreenSettings settings)
        {
            this.trainingController = trainingController;
            training = trainingController.RouteTraining;
            canUsePinDrag = settings.CanPinDrag();
            canUseTeleportToUser = settings.ImmediateTeleportToUser;
            canUseContinueRiding = settings.IsContinueFromLastPositionAvailable();
        }


        public bool SkipToRider(string firebaseUid, bool forceTeleport = false)
        {
            return SkipToRiderOptions(firebaseUid, forceTeleport) == TeleportResult.Success;
        }

        public TeleportResult SkipToRiderOptions(string firebaseUid, bool forceTeleport = false)
        {
            // The first rider with a matching UID is used; an unknown UID gives UnknownFailure.
            var rider = trainingController.RouteTraining.AllRiders.FirstOrDefault(r => r.FirebaseUid == firebaseUid);
            if (rider == null)
            {
                return TeleportResult.UnknownFailure;
            }
            // A NaN distance would fail both comparisons below and be copied onto the main rider,
            // so non-finite values are rejected here.
            if (!double.IsFinite(rider.RouteDistance))
            {
                Log.Debug( "Cannot teleport to rider with non-finite route distance [FirebaseUid: {FirebaseUid}, RouteDistance: {RouteDistance}]", firebaseUid, rider.RouteDistance);
                return TeleportResult.UnknownFailure;
            }

            // Example: route length 20000 and rider at 19950 give 50 < 100, so RiderAtFinish. This
            // check runs before the force flag is read, so forceTeleport cannot override it.
            if (Math.Abs(training.Route.Length - rider.RouteDistance) < SkipToRiderDistanceLimitFromFinish)
            {
                return TeleportResult.RiderAtFinish;
            }

            // Example: main rider at 5000 and target at 5030 give 30 < 50, so RiderTooClose;
            // forceTeleport skips only this check.
            if (!forceTeleport && Math.Abs(training.MainRider.RouteDistance - rider.RouteDistance) < SkipToRiderDistanceLimit)
            {
                return TeleportResult.RiderTooClose;
            }

            UsedTeleport = true;
            training.MainRider.RouteDistance = rider.RouteDistance;

            return TeleportResult.Success;
        }

        public void ChangeMainRiderPosition(double distance)
        {
            // With pin drag disabled in settings this is a silent no-op, and UsedTeleport stays
            // unchanged.
            if (!canUsePinDrag)
            {
                return;
            }

            UsedTeleport = true;
            // Clamps into [0, DistanceMeters - 1]: with 1000 m, 1200 becomes 999 and -5 becomes 0.
            // DistanceChanged is set only on this path, not on the other moves.
            training.MainRider.RouteDistance = Math.Max(0, Math.Min(training.RouteData.RouteOverview.DistanceMeters - 1, distance));
            training.DistanceChanged = true;
        }

        public bool CanUseContinueRidingOnce()
        {
            // Read-and-clear: the first call returns the setting and every later call returns
            // false.
            var result = canUseContinueRiding;
            canUseContinueRiding = false;
            return result;
        }

        public bool CanUseTeleportToUserOnce()
        {
            // Same read-and-clear pattern, for the immediate teleport-to-user setting.
            var result = canUseTeleportToUser;
            canUseTeleportToUser = false;
            return result;
        }

        public void ResumeFromSavedPosition()
        {
            // Uses the same clamp as pin drag on the saved LastPosition, and consumes the
            // continue-riding offer.
            training.MainRider.RouteDistance = Math.Max(0, Math.Min(training.RouteData.RouteOverview.DistanceMeters - 1, training.RouteData.RouteOverview.LastPosition));
            canUseContinueRiding = false;
            UsedTeleport = true;
        }

        /// <summary>
        /// Unity coroutine. teleportAction receives the UID and returns a TeleportResult.
        /// teleportResultAction gets Success on the first success, or the last failure after all
        /// attempts. It is never called when teleportAction is null.
        /// </summary>
        public static IEnumerator TryTeleportToUser(
            string teleportToUserFirebaseUid, Func<string, TeleportResult> teleportAction,
            Action<TeleportResult> teleportResultAction = null)
        {
            if (teleportAction == null)
            {
                Log.Error("Teleport action is null.");
                yield break;
            }

            var teleportAttempts = 0;
            var teleportOutput = TeleportResult.UnknownFailure;
            while (teleportAttempts < MaxTeleportAttempts)
            {
                teleportOutput = teleportAction(teleportToUserFirebaseUid);
                if (teleportOutput == TeleportResult.Success)
                {
                    teleportResultAction?.Invoke(teleportOutput);
                    yield break;
                }

                teleportAttempts++;
                // Each failed attempt waits 0.2 s, including the last one before the loop ends.
                yield return new WaitForSeconds(TeleportAttemptInterval);
            }

            Log.Warn("Teleport to user failed! [Attempts: {Attempts}]", teleportAttempts);
            teleportResultAction?.Invoke(teleportOutput);
        }
    }
}
