// Stand-in for UnityEngine.RenderTexture (the engine): a texture a camera renders into; it holds
// what Graphics.Blit copied or a camera's render cleared into it (else cleared pixels).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }

        // What was copied or rendered into it (Graphics.Blit, Camera.Render); null while it holds nothing.
        internal Color[] pixels;

        // The texture that ReadPixels reads from and Blit writes to when given null.
        public static RenderTexture active { get; set; }

        public bool Create() => true;

        public void Release()
        {
            pixels = null;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(width, height, depth)
        {
            this.format = format;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, int mipCount) : this(width, height, depth)
        {
            this.format = format;
        }

        public RenderTextureFormat format { get; set; }

        public int antiAliasing { get; set; } = 1;

        public bool useMipMap { get; set; }

        public bool autoGenerateMips { get; set; } = true;
    }
}
