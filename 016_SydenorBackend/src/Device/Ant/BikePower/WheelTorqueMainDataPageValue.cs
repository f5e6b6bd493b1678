/*
 * Wheel torque page. Every field comes from the shared torque parser, and the constructor only
 * verifies that byte 0 is the wheel torque page number.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class WheelTorqueMainDataPageValue : BaseTorqueMainDataPageValue
    {
        public Sydenor.Backend.Device.Ant.Common.Torque WheelTorque
            => torque;

        public WheelTorqueMainDataPageValue(byte[] data) : base(data)
        {
            CheckPage(BikePowerPage.WheelTorqueMainData0x11);
        }
    }
}
