// Stand-in for UnityEngine.RuntimePlatform (the engine): the platforms the code tells apart; the
// stand-in runs as the Windows desktop player.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        tvOS = 31
    }
}
