// Stand-in for UnityEngine.LightShadows (the engine): how a light casts shadows.
namespace UnityEngine
{
    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }
}
