// Stand-in for UnityEngine.RenderTexture (the engine): a texture that cameras would render into; it
// keeps its size and settings, and nothing is rendered.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        // The render texture that reads of pixels come from.
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool IsCreated() => created;

        // Creates the texture's storage: there is none here beyond the flag.
        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }

        private bool created;
    }
}
