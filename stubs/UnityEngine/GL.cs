// Stand-in for UnityEngine.GL (the engine): immediate drawing calls; nothing is drawn.
namespace UnityEngine
{
    public static class GL
    {
        public static void ClearWithSkybox(bool clearDepth, Camera camera)
        {
        }
    }
}
