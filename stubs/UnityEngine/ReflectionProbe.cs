// Stand-in for UnityEngine.ReflectionProbe (the engine): a probe that captures the scene for
// reflections; nothing is rendered, so a render request finishes at once.
namespace UnityEngine
{
    public class ReflectionProbe : Behaviour
    {
        private static int lastRenderId;

        public int RenderProbe() => ++lastRenderId;
    }
}
