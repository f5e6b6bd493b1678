/*
 * Turns a virtual gear into a pair of front and rear numbers.
 */
using Sydenor.Backend.Device.Shifting.VirtualGearing;

namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    public interface IDisplayGearResolver
    {
        (int front, int rear) Resolve(VirtualGear gear);
    }
}
