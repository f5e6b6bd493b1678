// Stand-in for UnityEngine.SpriteMeshType (the engine): the mesh a sprite is drawn with.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect,
        Tight
    }
}
