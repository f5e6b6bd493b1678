/*
 * A state machine behaviour that, on every state entry, passes the event to the
 * AnimatorDesynchronizer on the same object, when one exists.
 */
using UnityEngine;

namespace PeldaRia.AR {
    public class RandomizeAnimationOffset : StateMachineBehaviour {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            var desync = animator.GetComponent<AnimatorDesynchronizer>();
            if (desync != null) {
                desync.OnStateEntered(animator, stateInfo, layerIndex);
            }
        }
    }
}
