// Stand-in for UnityEngine.CameraClearFlags (the engine): what a camera clears before it draws.
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }
}
