// Stand-in for UnityEngine.AnimatorTransitionInfo (the engine): a running transition between states.
namespace UnityEngine
{
    public struct AnimatorTransitionInfo
    {
        public float duration { get; internal set; }
    }
}
