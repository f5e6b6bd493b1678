// Stand-in for UnityEngine.WaitForEndOfFrame (the engine): a coroutine resumes at the end of the
// current frame, after LateUpdate.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
