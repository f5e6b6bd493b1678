// Stand-in for UnityEngine.WaitForSecondsRealtime (the engine): a coroutine waits this many seconds
// of real time, whatever Time.timeScale is.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double waitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                // The wait starts at the first check, when the coroutine yields this.
                if (waitUntil < 0)
                    waitUntil = Time.RealtimeNow + waitTime;
                if (Time.RealtimeNow < waitUntil)
                    return true;
                waitUntil = -1;
                return false;
            }
        }
    }
}
