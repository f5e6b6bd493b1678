// Stand-in for UnityEngine.RenderTexture (the engine): a texture that a camera or video player would
// draw into; its settings are kept and Create/Release track whether it exists; nothing is drawn.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, int mipCount)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        // The render target now drawn into or read from; null is the screen.
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool useMipMap { get; set; }

        public bool autoGenerateMips { get; set; } = true;

        public bool IsCreated() => created;

        // True when the size is valid and the texture now exists.
        public bool Create()
        {
            created = width > 0 && height > 0;
            return created;
        }

        public void Release() => created = false;

        private bool created;
    }
}
