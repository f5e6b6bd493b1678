// Stand-in for the SXPlayer plug-in's render modes: where a player puts its frames.
namespace PeldaRia.Video.SXPlayer
{
    public enum SXPlayerRenderMode
    {
        Rectangles,
        Material,
        RenderTexture
    }
}
