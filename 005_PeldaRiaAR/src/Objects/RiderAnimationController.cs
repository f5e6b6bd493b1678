/*
 * Switches a rider between an idle and a riding animation based on the speed it is given, and
 * forwards cadence to the animator. Awake caches the Animator and marks that the first switch is
 * instant. The first Update only sets ignoreFirstFrame, so neither the state switch nor cadence
 * writes happen before the second frame. After that, each Update compares the stored speed with
 * the current clip and starts a 0.6-second cross-fade when they disagree.
 */
using UnityEngine;

namespace PeldaRia.AR.Objects {
    public class RiderAnimationController : MonoBehaviour {
        protected struct AnimatorHash {
            public static int Cadence = Animator.StringToHash("cadence");
            public static int Idle = Animator.StringToHash("Idle");
            public static int SmoothRide = Animator.StringToHash("Smooth ride");
        }

        private enum AnimationClips {
            Idle,
            SmoothRide
        }

        private Animator animator;
        /// <summary>
        /// Starts as Idle, the enum's default value, so the first non-zero speed switches to
        /// SmoothRide.
        /// </summary>
        private AnimationClips mainAnimationLayer;
        private float cadence;
        private float speed;
        private bool ignoreFirstFrame, changeAnimInstantly;

        void Awake() {
            animator = GetComponent<Animator>();
            changeAnimInstantly = true;
        }

        /// <summary>
        /// Sets the update argument for update method
        /// </summary>
        /// <param name="cadence"></param>
        /// <param name="speed"></param>
        public void UpdateInternalData(float cadence, float speed) {
            // Cadence is sent to the animator only when it changes, and only after the first
            // Update has run. A value that arrives before then is not stored, so it is sent once
            // the gate opens only if a different value arrives.
            if (this.cadence != cadence && ignoreFirstFrame) {
                animator.SetFloat(AnimatorHash.Cadence, cadence);
                this.cadence = cadence;
            }
            this.speed = speed;
        }

        void Update() {
            if (!ignoreFirstFrame) {
                ignoreFirstFrame = true;
            } else {
                UpdateCurrentAnimationState();
            }
        }

        void UpdateCurrentAnimationState() {
            // Exactly zero counts as stopped; any other value, negative included, selects the
            // riding clip.
            if (speed == 0) {
                if (mainAnimationLayer == AnimationClips.SmoothRide) {
                    PlayAnimation(AnimatorHash.Idle, 0.6f);
                    mainAnimationLayer = AnimationClips.Idle;
                }
            }
            else if (mainAnimationLayer == AnimationClips.Idle) {
                PlayAnimation(AnimatorHash.SmoothRide, 0.6f);
                mainAnimationLayer = AnimationClips.SmoothRide;
            }
        }

        /// <summary>
        /// The first switch after Awake jumps straight to the state; every later switch cross-fades
        /// over the given time in seconds.
        /// </summary>
        void PlayAnimation(int hash, float time) {
            if (changeAnimInstantly) {
                animator.Play(hash);
                changeAnimInstantly = false;
            } else {
                animator.CrossFadeInFixedTime(hash, time);
            }
        }
    }
}
