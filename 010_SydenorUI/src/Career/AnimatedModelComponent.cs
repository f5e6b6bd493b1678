using UnityEngine;

namespace Sydenor.UI.Career
{
    public class AnimatedModelComponent : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private string[] animationNames;
        [SerializeField] private int indexOffset;

        private AnimationClip lastClip;
        

        public void Play(int index)
        {
            // The bounds and name checks use the raw index, while the lookup below adds
            // indexOffset.
            if (animationNames == null || index < 0 || animationNames.Length <= index || animationNames[index] == null || string.IsNullOrWhiteSpace(animationNames[index]))
                return;
            animator.Play(animationNames[index + indexOffset]);
            // The clip is picked by the same offset index from the controller's clip list, so clip
            // order has to follow name order.
            lastClip = animator.runtimeAnimatorController.animationClips[index+indexOffset];
        }

        /// <summary>
        /// Returns 0 until a clip has been played.
        /// </summary>
        public float GetCurrentAnimationLength()
        {
            if (lastClip)
            {
                return lastClip.length;
            }

            return 0;
        }
    }
}
