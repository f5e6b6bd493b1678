/*
 * Reports Unity's Time.time as a TimeSpan, through one shared instance built in the static
 * constructor.
 */
using System;
using UnityEngine;

namespace PeldaRia.Utils.Clocks
{
    public class UnityClock : IClock
    {
        public static readonly IClock ClockInstance;

        static UnityClock()
        {
            ClockInstance = new UnityClock();
        }
        
        public TimeSpan Now => TimeSpan.FromSeconds(Time.time);
    }
}
