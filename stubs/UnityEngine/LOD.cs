// Stand-in for UnityEngine.LOD (the engine): one level of detail of a LODGroup, with its renderers.
namespace UnityEngine
{
    public struct LOD
    {
        public Renderer[] renderers;
    }
}
