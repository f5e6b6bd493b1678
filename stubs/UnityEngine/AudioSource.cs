// Stand-in for UnityEngine.AudioSource (the engine): a sound player; nothing sounds.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }
}
