// Stand-in for UnityEngine.Diagnostics.ForcedCrashCategory (the engine): the kinds of deliberate
// crash the engine can cause.
namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory
    {
        AccessViolation = 0,
        FatalError = 1,
        Abort = 2,
        PureVirtualFunction = 3,
        MonoAbort = 4
    }
}
