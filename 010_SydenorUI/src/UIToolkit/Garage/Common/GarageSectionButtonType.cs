/*
 * Garage section buttons: my gear or presets.
 */
namespace Sydenor.UI.UIToolkit.Garage.Common
{
    public enum GarageSectionButtonType
    {
        MyGear,
        Presets
    }
}
