/*
 * Uses the same differencing as crank torque, but turns the event rate into speed with the wheel
 * circumference from the injected device environment. Process returns true only when new values
 * were set.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    using System;

    public class WheelTorqueComputation
    {
        private readonly IDeviceEnvironment settings;
        private Torque lastTorque;

        public double? Speed { get; private set; }

        public double? Power { get; private set; }

        public WheelTorqueComputation(IDeviceEnvironment settings)
        {
            this.settings = settings;
        }

        public bool Process(Torque torque)
        {
            if (lastTorque == null)
            {
                lastTorque = torque;
                return false;
            }

            var updateEventCount = (byte)(torque.UpdateEventCount - lastTorque.UpdateEventCount);

            if (updateEventCount == 0)
            {
                return false;
            }

            var wheelPeriod = (ushort)(torque.AccumulatedWheelPeriod - lastTorque.AccumulatedWheelPeriod);
            // A new event with a zero period delta reports standstill instead of dividing by zero.
            if (wheelPeriod == 0)
            {
                Speed = 0;
                Power = 0;
            }
            else
            {
                // Speed comes out in the circumference's unit per second. Example: circumference
                // 2.1, 1 event and a period delta of 1024 (0.5 s) give 4.2.
                Speed = settings.WheelCircumference * updateEventCount / (wheelPeriod / 2048.0);
                var torqueTicks = (ushort)(torque.AccumulatedTorque - lastTorque.AccumulatedTorque);
                Power = 128 * Math.PI * torqueTicks / wheelPeriod;
            }
            lastTorque = torque;
            return true;
        }
    }
}
