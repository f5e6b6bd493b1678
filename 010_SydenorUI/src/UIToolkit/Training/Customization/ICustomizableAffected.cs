/*
 * A widget notified through OnCustomizeUpdate when customization changes.
 */
namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ICustomizableAffected
    {
        void OnCustomizeUpdate();
    }
}
