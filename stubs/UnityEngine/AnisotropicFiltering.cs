// Stand-in for UnityEngine.AnisotropicFiltering (the engine): the texture filtering modes.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable,
        Enable,
        ForceEnable
    }
}
