// Stand-in for UnityEngine.Shader (the engine): a shader by name, and the ids of shader property
// names (the same name always gives the same id); nothing is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                if (!propertyIds.TryGetValue(name, out var id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds.Add(name, id);
                }
                return id;
            }
        }

        // The stand-in has every shader: a name always finds one, the same each time.
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                if (!shaders.TryGetValue(name, out var shader))
                {
                    shader = new Shader { name = name };
                    shader.MarkAsAsset();
                    shaders.Add(name, shader);
                }
                return shader;
            }
        }

        // The render queue of the shader's passes (2000 is the queue of opaque geometry).
        public int renderQueue { get; set; } = 2000;
    }
}
