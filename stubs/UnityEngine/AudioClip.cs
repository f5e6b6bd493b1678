// Stand-in for UnityEngine.AudioClip (the engine): a sound asset; it holds no samples.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Blank placeholder that Resources.Load gives for missing sounds.
        internal AudioClip()
        {
        }
    }
}
