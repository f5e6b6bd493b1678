// Stand-in for UnityEngine.AudioListener (the engine): the component that hears the scene and the
// global volume; nothing sounds.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
