/*
 * Extends update handling with customize edit and reset callbacks.
 */
namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ICustomizableEditation : ICustomizableAffected
    {
        void OnCustomizeEdit();
        void OnCustomizeReset();
    }
}
