/*
 * Plays a named animator state picked by an index shifted by indexOffset, and stores a clip so its
 * length can be read back afterwards.
 */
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
            // The bounds and name checks use the same offset index as the lookup below.
            if (animationNames == null || index + indexOffset < 0 || animationNames.Length <= index + indexOffset || animationNames[index + indexOffset] == null || string.IsNullOrWhiteSpace(animationNames[index + indexOffset]))
                return;
            // With indexOffset 1, Play(0) plays animationNames[1]. An index that lands outside the
            // array or on a blank name returns early, leaving the current animation and lastClip
            // unchanged.
            animator.Play(animationNames[index + indexOffset]);
            lastClip = animator.runtimeAnimatorController.animationClips[index+indexOffset];
        }

        public float GetCurrentAnimationLength()
        {
            // Returns 0 until a Play call has stored a clip.
            if (lastClip)
            {
                return lastClip.length;
            }

            return 0;
        }
    }
}
