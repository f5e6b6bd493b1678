/*
 * Holds a raw RSSI reading together with a coarse percentage and the time it was taken. Value is
 * computed once in the constructor from a step table. IsValid judges freshness against a time
 * window.
 */
using System;
using PeldaRia.Utils.Clocks;

namespace Sydenor.Backend.Device
{
    public class SignalStrength
    {
        public static TimeSpan DefaultValidTimeSpan = TimeSpan.FromSeconds(10);

        public int Value { get; }

        public int RawValue { get; }

        public TimeSpan Timestamp { get; }

        public SignalStrength(int value, TimeSpan? timestamp = null)
        {
            this.RawValue = value;
            this.Value = ConvertSignalStrengthToPercent(value);
            // Without an explicit timestamp the reading is stamped with the current Clock time.
            this.Timestamp = timestamp ?? Clock.Now;
        }

        public static bool IsValid(SignalStrength value, TimeSpan? currentTime = null, TimeSpan? validTimeSpan = null)
        {
            // A null value is never valid. Example with the default 10 s window: a reading stamped
            // at 5 s is valid at 14 s, since 9 < 10, but not at 15 s, since 10 is not < 10.
            return value != null && (currentTime ?? Clock.Now) - value.Timestamp < (validTimeSpan ?? DefaultValidTimeSpan);
        }
        
        //https://www.metageek.com/training/resources/wifi-signal-strength-basics/
        public static int ConvertSignalStrengthToPercent(int rssi)
        {
            // Thresholds are checked from top to bottom and the first match wins. For example, -60
            // fails -57 but meets -64, giving 60. There is no 30 step, so -80 gives 20. Anything
            // below -89 gives 0.
            if (rssi >= -20) { return 100; }
            
            if (rssi >= -40) { return 90; }
            
            if (rssi >= -51) { return 80; }
            
            if (rssi >= -57) { return 70; }
            
            if (rssi >= -64) { return 60; }
            
            if (rssi >= -70) { return 50; }
            
            if (rssi >= -75) { return 40; }
            
            if (rssi >= -85) { return 20; }
            
            if (rssi >= -89) { return 10; }
                
            return 0;
        }
    }
}
