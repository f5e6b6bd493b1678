/*
 * None is 0, so an unset action requests no shift. The other members move the overall, front or
 * rear gear, or toggle the front.
 */
namespace Sydenor.Backend.Device.Shifting.VirtualGearing
{
    public enum ShiftAction
    {
        None = 0,

        GearHarder,
        GearEasier,

        FrontHarder,
        FrontEasier,
        RearHarder,
        RearEasier,

        ToggleFront,
    }
}
