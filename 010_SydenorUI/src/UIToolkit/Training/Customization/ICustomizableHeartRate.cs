/*
 * Heart rate widget visibility through get and set methods.
 */
namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ICustomizableHeartRate
    {
        bool GetVisibility();
        void SetVisibility(bool value);
    }
}
