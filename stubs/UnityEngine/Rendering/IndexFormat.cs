// Stand-in for UnityEngine.Rendering.IndexFormat (the engine): the width of a mesh's indices.
namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16 = 0,
        UInt32 = 1
    }
}
