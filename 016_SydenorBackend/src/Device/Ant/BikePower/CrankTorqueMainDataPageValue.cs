/*
 * Crank torque page. Every field comes from the shared torque parser, and the constructor only
 * verifies that byte 0 is the crank torque page number.
 */
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class CrankTorqueMainDataPageValue : BaseTorqueMainDataPageValue
    {
        public Sydenor.Backend.Device.Ant.Common.Torque CrankTorque
            => torque;

        public CrankTorqueMainDataPageValue(byte[] data) : base(data)
        {
            CheckPage(BikePowerPage.CrankTorqueMainData0x12);
        }
    }
}
