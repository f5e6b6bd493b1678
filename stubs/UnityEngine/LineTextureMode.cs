// Stand-in for UnityEngine.LineTextureMode (the engine): how a line renderer maps its texture.
namespace UnityEngine
{
    public enum LineTextureMode
    {
        Stretch = 0,
        Tile = 1
    }
}
