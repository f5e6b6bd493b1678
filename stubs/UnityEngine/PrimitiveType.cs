// Stand-in for UnityEngine.PrimitiveType (the engine): the shapes GameObject.CreatePrimitive makes.
namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Cube = 3
    }
}
