// Stand-in for UnityEngine.WaitForSeconds (the engine): a coroutine resumes once this many seconds
// of scaled Time.time have passed.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
