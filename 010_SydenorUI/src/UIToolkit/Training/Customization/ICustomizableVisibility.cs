/*
 * Widget visibility with get and set methods, plus a message for the disabled state.
 */
using Sydenor.Backend.Training.Customization;

namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public interface ICustomizableVisibility
    {
        public string WidgetDisabledMessage { get; }
        bool GetWidgetVisibility();
        void SetWidgetVisibility(bool value);
    }
}
