/*
 * Gives each animated character its own variation, so a crowd sharing one controller does not move
 * in lockstep. Awake draws per-instance random values: a speed multiplier, a cycle offset and four
 * damping rates. Those values are applied when the controller changes, on Init, or when the
 * animator speed drops back to 1. Looping states get a fresh random start time through
 * OnStateEntered, which RandomizeAnimationOffset calls. GetDampedValue smooths incoming parameter
 * values at each instance's own rate. The delayed setters fire triggers or integers after a random
 * wait, keeping at most one pending wait per parameter hash, and OnDestroy cancels any that are
 * still pending.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.AR.Objects;
using PeldaRia.Logging;
using UnityEngine;

namespace PeldaRia.AR {
    [RequireComponent(typeof(Animator))]
    public class AnimatorDesynchronizer : MonoBehaviour {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private const float MinStartOffset = 0;
        private const float MaxStartOffset = 1;
        /// <summary>
        /// Assigned speed lies between these bounds, so each animator plays at 92% to 108% of
        /// normal speed.
        /// </summary>
        private const float MinSpeedMultiplier = 0.92f;
        private const float MaxSpeedMultiplier = 1.08f;

        private float assignedSpeed = 1f;
        private Animator animator;
        private float assignedCycleOffset;
        /// <summary>
        /// Per layer, the state hash this component last restarted at a random time, which lets the
        /// re-entry caused by that restart be recognised; only layers 0 to 7 are tracked.
        /// </summary>
        private int[] lastRandomizedStateHash = new int[8];
        /// <summary>
        /// Last damped output per parameter hash; GetDampedValue reads and writes this across
        /// frames.
        /// </summary>
        private Dictionary<int, float> dampedValues = new Dictionary<int, float>();

        public bool RandomizeStartOffset { get; set; } = true;
        public bool randomizeSpeed { get; set; } = true;
        private RuntimeAnimatorController lastController;
        private bool initialized;
        private int cycleOffsetHash;
        private float speedDampFactor;
        private float cadenceDampFactor;
        private float slopeDampFactor;
        private float leaningDampFactor;

        private void Awake() {
            animator = GetComponent<Animator>(); 
            cycleOffsetHash = Animator.StringToHash("CycleOffset");
            // Each instance gets its own damping rates, in units per second, so parameters settle
            // at different speeds on different characters.
            speedDampFactor = Random.Range(2f, 8f);
            cadenceDampFactor = Random.Range(25f, 100f);
            slopeDampFactor = Random.Range(180f, 1100f);
            leaningDampFactor = Random.Range(0.4f, 2.5f);


            assignedSpeed = Random.Range(MinSpeedMultiplier, MaxSpeedMultiplier);
            assignedCycleOffset = Random.Range(0f, 1f);
        }

        /// <summary>
        /// Moves the stored value for speed, cadence, slope or leaning toward targetValue by at
        /// most deltaTime times that parameter's rate, then returns it. For example, with
        /// speedDampFactor 4 and deltaTime 0.02, the step is at most 0.08, so a current value of 5
        /// with a target of 6 becomes 5.08. The first call for a hash starts from the target
        /// itself.
        /// </summary>
        public float GetDampedValue(int paramHash, float targetValue) {
            if (paramHash == RiderRenderer.AnimatorHash.speed) {
                if (!dampedValues.TryGetValue(paramHash, out var currentDampedValue)) {
                    currentDampedValue = targetValue;
                }
                // The speed parameter skips damping in two cases: starting from near zero (at most
                // 0.01) toward a positive target, and any target at or below zero.
                if (targetValue > 0 && currentDampedValue <= 0.01f) {
                    currentDampedValue = targetValue; // Avoid sliding the foot on the floor at the start of the race.
                } else if (targetValue <= 0) {
                    currentDampedValue = targetValue; //skip the damping when we stopped
                }
                else {
                    currentDampedValue = Mathf.MoveTowards(currentDampedValue, targetValue, Time.deltaTime * speedDampFactor);
                }
                dampedValues[paramHash] = currentDampedValue;
                return currentDampedValue;
            }
            if (paramHash == RiderRenderer.AnimatorHash.cadence) {
                if (!dampedValues.TryGetValue(paramHash, out var currentDampedValue)) {
                    currentDampedValue = targetValue;
                }
                currentDampedValue = Mathf.MoveTowards(currentDampedValue, targetValue, Time.deltaTime * cadenceDampFactor);
                dampedValues[paramHash] = currentDampedValue;
                return currentDampedValue;
            }
            if (paramHash == RiderRenderer.AnimatorHash.slope) {
                if (!dampedValues.TryGetValue(paramHash, out var currentDampedValue)) {
                    currentDampedValue = targetValue;
                }
                currentDampedValue = Mathf.MoveTowards(currentDampedValue, targetValue, Time.deltaTime * slopeDampFactor);
                dampedValues[paramHash] = currentDampedValue;
                return currentDampedValue;
            }
            if (paramHash == RiderRenderer.AnimatorHash.leaning) {
                if (!dampedValues.TryGetValue(paramHash, out var currentDampedValue)) {
                    currentDampedValue = targetValue;
                }
                currentDampedValue = Mathf.MoveTowards(currentDampedValue, targetValue, Time.deltaTime * leaningDampFactor);
                dampedValues[paramHash] = currentDampedValue;
                return currentDampedValue;
            }

            // Any other hash is returned unchanged and nothing is stored for it.
            return targetValue;
        }

        /// <summary>
        /// Forces the play-offset jump as well, unlike the kick-start path in Update.
        /// </summary>
        public void Init() => ApplyDesynchronization(true);

        private void Update() {
            if (animator == null || animator == null) return;

            // lastController starts null, so the first Update after a controller is assigned
            // counts as a change and applies desynchronization with the forced offset jump.
            var controllerChanged = animator.runtimeAnimatorController != lastController;
            // Catches the case where animator.speed has gone back to 1 after initialization while
            // this instance should run at a different speed; the assigned speed is then reapplied
            // without the offset jump.
            var kickStart = initialized
                            && randomizeSpeed
                            && Mathf.Approximately(animator.speed, 1f)
                            && !Mathf.Approximately(assignedSpeed, 1f);

            if (controllerChanged || kickStart)
                ApplyDesynchronization(forcePlayOffset: controllerChanged);
        }

        /// <summary>
        /// Gives a looping state a random normalized start time on entry. The Play or CrossFade
        /// call enters the same state again, which calls this method again. The stored hash spots
        /// that second entry, clears itself and returns, so the state is not restarted in an
        /// endless loop.
        /// </summary>
        public void OnStateEntered(Animator targetAnimator, AnimatorStateInfo stateInfo, int layerIndex) {
            if (layerIndex < 0 || layerIndex >= lastRandomizedStateHash.Length) return;

            if (lastRandomizedStateHash[layerIndex] == stateInfo.fullPathHash) {
                lastRandomizedStateHash[layerIndex] = 0; // Reset for next time
                return;
            }
            // Non-looping states keep their normal start.
            if (!stateInfo.loop) return;

            float newOffset = Random.Range(0f, 1f);
            lastRandomizedStateHash[layerIndex] = stateInfo.fullPathHash;

            // During a transition, the method cross-fades over the current transition's duration
            // instead of jumping, so the ongoing blend keeps its length.
            if(targetAnimator.IsInTransition(layerIndex)) {
                var transition = targetAnimator.GetAnimatorTransitionInfo(layerIndex);
                targetAnimator.CrossFade(stateInfo.fullPathHash, transition.duration, layerIndex, newOffset);
            }
            else {
                targetAnimator.Play(stateInfo.fullPathHash, layerIndex, newOffset);
            }

        }

        /// <summary>
        /// Applies the assigned speed and, when the controller has a CycleOffset parameter, writes
        /// the cycle offset to it. When forced, it also restarts every layer's current state at
        /// that offset. It records the controller, which Update compares against, and sets
        /// initialized, which the kick-start check needs.
        /// </summary>
        private void ApplyDesynchronization(bool forcePlayOffset) {
            if (animator == null) return;
            lastController = animator.runtimeAnimatorController;

            if (randomizeSpeed) {
                animator.speed = assignedSpeed;
            }

            if (HasParameter(animator, cycleOffsetHash)) {
                animator.SetFloat(cycleOffsetHash, assignedCycleOffset);
            }

            //Force jump the animation without changing from idle to ride (fix mannequins in origin)
            if (RandomizeStartOffset && forcePlayOffset && gameObject.activeInHierarchy && animator.enabled) {
                // A zero-length update before reading layer states; the existing comment gives the
                // reason.
                animator.Update(0f); // settle transitions so layers are valid

                for (int i = 0; i < animator.layerCount; i++) {
                    var layerInfo = animator.GetCurrentAnimatorStateInfo(i);
                    animator.Play(layerInfo.fullPathHash, i, assignedCycleOffset);
                }
            }

            initialized = true;
        }

        /// <summary>
        /// Cancels and disposes every pending delay, so no delayed call touches the animator after
        /// this component is gone.
        /// </summary>
        private void OnDestroy() {
            // Cancel all pending triggers and integers
            foreach (var cancellationSource in pendingTriggers.Values) {
                cancellationSource?.Cancel();
                cancellationSource?.Dispose();
            }
            pendingTriggers.Clear();

            foreach (var cancellationSource in pendingIntegers.Values) {
                cancellationSource?.Cancel();
                cancellationSource?.Dispose();
            }

            pendingIntegers.Clear();
        }


        /// <summary>
        /// Linear scan of the controller's parameters; returns false when no controller is
        /// assigned.
        /// </summary>
        bool HasParameter(Animator animator, int paramHash) {
            if (animator.runtimeAnimatorController == null)
                return false;

            foreach (var param in animator.parameters)
                if (param.nameHash == paramHash)
                    return true;

            return false;
        }

        // Dictionary to track active delay tasks per trigger hash
        private Dictionary<int, CancellationTokenSource> pendingTriggers = new Dictionary<int, CancellationTokenSource>();
        /// <summary>
        /// The same scheme as pendingTriggers, for integer parameters.
        /// </summary>
        private Dictionary<int, CancellationTokenSource> pendingIntegers = new Dictionary<int, CancellationTokenSource>();

        /// <summary>
        /// Sets the trigger after a random delay between minDelay and maxDelay seconds. A new call
        /// for the same hash cancels the earlier wait, so only the latest request fires.
        /// </summary>
        public void SetTriggerDelayed(Animator targetAnimator, int triggerHash, float minDelay = 0.05f, float maxDelay = 1.2f) {
            if (targetAnimator == null) return;

            // Cancel previous delay if exists
            if (pendingTriggers.TryGetValue(triggerHash, out var existingCts)) {
                existingCts?.Cancel();
                existingCts?.Dispose();
            }

            var cts = new CancellationTokenSource();
            pendingTriggers[triggerHash] = cts;

            // Start async delayed trigger without blocking
            SetTriggerDelayedAsync(targetAnimator, triggerHash, minDelay, maxDelay, cts.Token);
        }

        private async void SetTriggerDelayedAsync(Animator targetAnimator, int triggerHash, float minDelay, float maxDelay, CancellationToken cancellationToken) {
            try {
                // The delay is drawn in seconds and converted to whole milliseconds; the defaults
                // give 50 to 1200 ms. Cancelling the token ends the wait with
                // OperationCanceledException, which is caught below.
                await Task.Delay((int)(Random.Range(minDelay, maxDelay) * 1000), cancellationToken);

                // Check if cancelled or animator is no longer valid
                if (cancellationToken.IsCancellationRequested)
                    return;

                // The animator may have been destroyed, disabled or deactivated during the wait;
                // the trigger is set only if it is still usable.
                if (targetAnimator != null && targetAnimator.enabled && targetAnimator.gameObject.activeInHierarchy) {
                    targetAnimator.SetTrigger(triggerHash);
                }

                // Remove from pending triggers after completion
                if (pendingTriggers.TryGetValue(triggerHash, out var cts)) {
                    cts?.Dispose();
                    pendingTriggers.Remove(triggerHash);
                }
            }
            catch (System.OperationCanceledException) {
                // Expected when cancelled, no need to log
            }
            catch (System.Exception ex) {
                Log.Warn("SetTriggerDelayedAsync failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Works like SetTriggerDelayed, except that it sets an integer parameter to value once the
        /// random delay has passed.
        /// </summary>
        public void SetIntegerDelayed(Animator targetAnimator, int paramHash, int value, float minDelay = 0.05f, float maxDelay = 1.2f) {
            if (targetAnimator == null) return;

            // Cancel previous delay if exists
            if (pendingIntegers.TryGetValue(paramHash, out var existingCts)) {
                existingCts?.Cancel();
                existingCts?.Dispose();
            }

            var cts = new CancellationTokenSource();
            pendingIntegers[paramHash] = cts;

            // Start async delayed trigger without blocking
            SetIntegerDelayedAsync(targetAnimator, paramHash, value, minDelay, maxDelay, cts.Token);
        }

        private async void SetIntegerDelayedAsync(Animator targetAnimator, int paramHash, int value, float minDelay, float maxDelay, CancellationToken cancellationToken) {
            try {
                await Task.Delay((int)(Random.Range(minDelay, maxDelay) * 1000), cancellationToken);

                // Check if cancelled or animator is no longer valid
                if (cancellationToken.IsCancellationRequested)
                    return;

                // The same usability check as for triggers is done before writing the integer.
                if (targetAnimator != null && targetAnimator.enabled && targetAnimator.gameObject.activeInHierarchy) {
                    targetAnimator.SetInteger(paramHash, value);
                }

                // Remove from pending integers after completion
                if (pendingIntegers.TryGetValue(paramHash, out var cts)) {
                    cts?.Dispose();
                    pendingIntegers.Remove(paramHash);
                }
            }
            catch (System.OperationCanceledException) {
                // Expected when cancelled, no need to log
            }
            catch (System.Exception ex) {
                Log.Warn("SetIntegerDelayedAsync failed: " + ex.Message);
            }
        }
    }
}
