// Stand-in for UnityEngine.RuntimeAnimatorController (the engine): an animation state machine
// asset. Controllers are authored in the editor and none ships here, so the one a Resources load
// gives is blank: one layer, no clips, no parameters.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        // Blank placeholder that Resources.Load gives for missing art.
        internal RuntimeAnimatorController()
        {
        }

        public AnimationClip[] animationClips => new AnimationClip[0];

        internal int layerCount => 1;

        internal AnimatorControllerParameter[] GetParameters() => new AnimatorControllerParameter[0];

        // The hash of the state a layer starts in.
        internal int GetDefaultState(int layer) => 0;
    }
}
