// Stand-in for UnityEngine.AudioSource (the engine): a sound player; nothing sounds.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }

        public float volume { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        public AudioClip clip { get; set; }
    }
}
