// Stand-in for UnityEngine.AnimationClip (the engine): an animation asset; nothing is evaluated.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal AnimationClip()
        {
        }

        // Length in seconds; the blank clips here last one second, as the animator counts a state.
        public float length => 1f;

        private readonly System.Collections.Generic.List<AnimationEvent> eventList = new System.Collections.Generic.List<AnimationEvent>();

        // The events the clip calls, in the order they were added.
        public AnimationEvent[] events => eventList.ToArray();

        public void AddEvent(AnimationEvent evt) => eventList.Add(evt);
    }
}
