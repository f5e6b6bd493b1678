// Stand-in for UnityEngine.DynamicGI (the engine): global illumination updates; nothing is lit here.
namespace UnityEngine
{
    public static class DynamicGI
    {
        public static void UpdateEnvironment()
        {
        }
    }
}
