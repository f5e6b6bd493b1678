// Stand-in for UnityEngine.AnimationClip (the engine): an animation asset; nothing is evaluated.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal AnimationClip()
        {
        }
    }
}
