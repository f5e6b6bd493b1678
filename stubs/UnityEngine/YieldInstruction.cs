// Stand-in for UnityEngine.YieldInstruction (the engine): base of what a coroutine may yield.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
