// Stand-in for UnityEngine.Space (the engine): the space a Transform rotation is given in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
