// Stand-in for UnityEngine.AnimationEvent (the engine): a call that an animation clip makes at a time.
namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; }

        public float time { get; set; }
    }
}
