/*
 * Wires a clickable attribution link so that each click flips the visibility of a separate target
 * element supplied by the caller. If the link is not found, no handler is attached; if the target
 * is null, clicks do nothing.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.BelsadexCredits
{
    public class BelsadexCreditsWidget : Sydenor.UI.UIToolkit.Common.Elements.Utils.UitkTemplateScript, Sydenor.UI.UIToolkit.Training.Customization.ITrainingScreenWidget
    {
        private readonly UnityEngine.UIElements.VisualElement dataAttributionLink;
        private readonly UnityEngine.UIElements.VisualElement targetWidget;

        public BelsadexCreditsWidget(UnityEngine.UIElements.VisualElement root, UnityEngine.UIElements.VisualElement target) : base(root)
        {
            // Q returns null when no element has this name, so the link is optional and the check
            // below skips the wiring.
            dataAttributionLink = root.Q<UnityEngine.UIElements.VisualElement>("DataAttributionLink");
            targetWidget = target;

            if (dataAttributionLink != null)
            {
                // Made focusable so the link can also receive focus, not only pointer clicks.
                dataAttributionLink.focusable = true;
                dataAttributionLink.Clicked(OnDataAttributionClicked);
            }
        }

        private void OnDataAttributionClicked()
        {
            if (targetWidget != null)
            {
                // Reads the current display state and sets its opposite, so repeated clicks
                // alternate between showing and hiding the target.
                targetWidget.SetDisplay(!targetWidget.GetDisplay());
            }
        }
    }
}
