// Stand-in for UnityEngine.Animation (the engine): the legacy animation component; it keeps its clip
// and plays nothing.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
    }
}
