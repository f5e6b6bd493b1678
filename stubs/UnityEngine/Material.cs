// Stand-in for UnityEngine.Material (the engine): a shader and the values set on it (textures,
// matrices), kept by property id; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int MainTexId = Shader.PropertyToID("_MainTex");

        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Matrix4x4> matrices = new Dictionary<int, Matrix4x4>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        // A copy of the source's shader and values.
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.textures)
                textures[pair.Key] = pair.Value;
            foreach (var pair in source.matrices)
                matrices[pair.Key] = pair.Value;
        }

        // Blank placeholder that Resources.Load gives for missing art.
        internal Material() : this((Shader)null)
        {
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get => GetTexture(MainTexId);
            set => SetTexture(MainTexId, value);
        }

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public void SetTexture(int nameID, Texture value) => textures[nameID] = value;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));

        private Texture GetTexture(int nameID) => textures.TryGetValue(nameID, out var texture) ? texture : null;

        public void SetMatrix(string name, Matrix4x4 value) => matrices[Shader.PropertyToID(name)] = value;

        public Color color { get; set; } = Color.white;

        private int? renderQueueField;

        // The material's own queue once set, else its shader's.
        public int renderQueue
        {
            get => renderQueueField ?? shader?.renderQueue ?? 2000;
            set => renderQueueField = value;
        }
    }
}
