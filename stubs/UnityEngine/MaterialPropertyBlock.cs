// Stand-in for UnityEngine.MaterialPropertyBlock (the engine): per-renderer overrides of material
// values (colours, floats), kept by property id.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only colours and floats are kept here; Unity's also holds vectors, textures and matrices.
    /// </summary>
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public void Clear()
        {
            colors.Clear();
            floats.Clear();
        }

        public void SetColor(int nameID, Color value) => colors[nameID] = value;

        public void SetFloat(int nameID, float value) => floats[nameID] = value;

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (var pair in other.colors)
                colors[pair.Key] = pair.Value;
            foreach (var pair in other.floats)
                floats[pair.Key] = pair.Value;
        }
    }
}
