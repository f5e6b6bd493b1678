/*
 * Saves an animator's per-layer playback position and its float, int and bool parameter values,
 * then puts them back after a disruptive change. It is used around swapping the controller or
 * calling Rebind. Values are kept in one queue per type in parameter order and restored in that
 * same order. Each AnimatorParamData is meant for a single Read followed by a single Write.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.AR {
    public class AnimatorRefresher {
        public class AnimatorParamData {
            /// <summary>
            /// For each layer: the short name hash of the current state, its normalized time and
            /// the layer index.
            /// </summary>
            List<(int, float, int)> state = new List<(int, float, int)>();

            // Store original values
            private Queue<int> integers = new Queue<int>();
            private Queue<float> floats = new Queue<float>();
            private Queue<bool> bools = new Queue<bool>();
            private int parametersCount;

            /// <summary>
            /// Trigger parameters are not saved. Values are queued by type in declaration order.
            /// For example, parameters [speed float, gear int, cadence float] give floats [speed,
            /// cadence] and integers [gear].
            /// </summary>
            public void Read(Animator animator) {
                // Save animation state
                for (int i = 0; i < animator.layerCount; i++) {
                    var info = animator.GetCurrentAnimatorStateInfo(i);
                    state.Add((info.shortNameHash, info.normalizedTime, i));
                }

                parametersCount = animator.parameters.Length;
                foreach (var param in animator.parameters) {
                    switch (param.type) {
                        case AnimatorControllerParameterType.Float: floats.Enqueue(animator.GetFloat(param.nameHash)); break;
                        case AnimatorControllerParameterType.Int: integers.Enqueue(animator.GetInteger(param.nameHash)); break;
                        case AnimatorControllerParameterType.Bool: bools.Enqueue(animator.GetBool(param.nameHash)); break;
                    }
                }
            }

            /// <summary>
            /// Values are matched to parameters by position within each type, not by name. They are
            /// restored only when the parameter count is unchanged and non-zero; otherwise the
            /// method returns before restoring layer states too. Write dequeues the stored values,
            /// so a second Write restores no parameters.
            /// </summary>
            public void Write(Animator animator) {
                //if controller changed the parameter count probably differs
                if (parametersCount == 0 || parametersCount != animator.parameters.Length)
                    return;

                // Restore values
                foreach (var param in animator.parameters) {
                    switch (param.type) {
                        case AnimatorControllerParameterType.Float:
                            if (floats.Count > 0) animator.SetFloat(param.nameHash, floats.Dequeue());
                            break;
                        case AnimatorControllerParameterType.Int:
                            if (integers.Count > 0) animator.SetInteger(param.nameHash, integers.Dequeue());
                            break;
                        case AnimatorControllerParameterType.Bool:
                            if (bools.Count > 0) animator.SetBool(param.nameHash, bools.Dequeue());
                            break;
                    }
                }

                // Restore animation state
                foreach ((int state, float time, int layerIndex) in state) {
                    // Safeguard against state's layer index out of bounds.
                    // This can happen if we change the animator controller (Riders have Idle, Active ride and Downhill layers).
                    if (animator.layerCount > layerIndex)
                        animator.Play(state, layerIndex, time);
                }
            }
        }

        /// <summary>
        /// Reading must happen before the assignment, because the new controller replaces the old
        /// parameters and states.
        /// </summary>
        public static void ReplaceController(Animator animator, RuntimeAnimatorController newController) {
            var data = new AnimatorParamData();
            data.Read(animator);

            animator.runtimeAnimatorController = newController;

            data.Write(animator);
        }

        /// <summary>
        /// Rebind resets the animator to its default values; the saved data is written back
        /// afterwards.
        /// </summary>
        public static void RebindSafe(Animator animator) {
            var data = new AnimatorParamData();
            data.Read(animator);

            animator.Rebind();

            data.Write(animator);
        }
    }
}
