// Stand-in for UnityEngine.LightType (the engine): the kinds of light.
namespace UnityEngine
{
    public enum LightType
    {
        Spot = 0,
        Directional = 1,
        Point = 2
    }
}
