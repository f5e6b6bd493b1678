// Stand-in for UnityEngine.LODGroup (the engine): the levels of detail of an object, each with its
// renderers; nothing is drawn, so no level is ever chosen.
using System.Linq;

namespace UnityEngine
{
    public class LODGroup : Component
    {
        private LOD[] lods = new LOD[0];

        // Copies of the levels, as the engine gives.
        public LOD[] GetLODs() => lods.Select(l => new LOD { renderers = l.renderers?.ToArray() }).ToArray();

        public void SetLODs(LOD[] value) => lods = value.Select(l => new LOD { renderers = l.renderers?.ToArray() }).ToArray();

        // The bounds only serve drawing.
        public void RecalculateBounds()
        {
        }
    }
}
