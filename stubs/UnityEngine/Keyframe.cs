// Stand-in for UnityEngine.Keyframe (the engine): one key of an AnimationCurve, with flat tangents.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
