// Stand-in for UnityEngine.RenderTexture (the engine): a texture that is rendered into (nothing is rendered: it keeps its size).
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

        // The render texture that ReadPixels reads from.
        public static RenderTexture active { get; set; }

        public bool Create() => true;

        public void Release()
        {
        }
    }
}
