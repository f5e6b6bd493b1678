/*
 * Returns a stored time that changes only through SetTime, and starts at zero unless the
 * constructor is given a time.
 */
using System;

namespace PeldaRia.Utils.Clocks
{
    public class MockClock : IClock
    {
        public TimeSpan Now { get; private set; }

        public MockClock(TimeSpan initialTime = default)
        {
            Now = initialTime;
        }
        
        public void SetTime(TimeSpan time)
        {
            Now = time;
        }
    }
}
