// Stand-in for UnityEngine.Graphics (the engine): copies between textures; with no GPU the pixels
// are copied in memory.
namespace UnityEngine
{
    public static class Graphics
    {
        // Copies the source's pixels into the destination (RenderTexture.active when null).
        public static void Blit(Texture source, RenderTexture dest)
        {
            dest ??= RenderTexture.active;
            if (dest == null || !(source is Texture2D texture))
                return;
            dest.pixels = texture.GetPixels();
        }
    }
}
