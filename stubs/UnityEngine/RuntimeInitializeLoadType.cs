// Stand-in for UnityEngine.RuntimeInitializeLoadType (the engine): when a
// [RuntimeInitializeOnLoadMethod] method runs; EngineLoop.RunRuntimeInitializeMethods runs each.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
        AfterAssembliesLoaded = 2,
        BeforeSplashScreen = 3,
        SubsystemRegistration = 4
    }
}
