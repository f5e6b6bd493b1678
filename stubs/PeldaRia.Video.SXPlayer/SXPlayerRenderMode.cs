// Stand-in for PeldaRia.Video.SXPlayer.SXPlayerRenderMode (the SXPlayer video plug-in): where the
// player's frames go; nothing is drawn.
namespace PeldaRia.Video.SXPlayer
{
    public enum SXPlayerRenderMode
    {
        Rectangles,
        RenderTexture,
        Material
    }
}
