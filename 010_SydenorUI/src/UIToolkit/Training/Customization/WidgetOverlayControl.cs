/*
 * Wraps a single ride-screen widget in an overlay cloned from a template. It shows the visibility,
 * heart-rate and edit buttons only when the widget implements the matching customization
 * interface. CreateFor returns null for a widget with none of these interfaces, so callers must
 * filter the result. The visibility button does not change the widget: it reports the requested
 * state through OnSwitchVisibility and relies on the owner calling UpdateVisibility. The
 * heart-rate button applies its change to the widget directly, and the status label shows only
 * when there is a hidden-state message.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Customization
{
    public class WidgetOverlayControl : UitkTemplateScript
    {
        private readonly Label statusLabel;
        private readonly Button visibilityButton;
        private readonly Button heartRateButton;
        private readonly Button editButton;
        public Action<UitkTemplateScript, bool> OnSwitchVisibility { get; set; }
        public UitkTemplateScript Widget { get; private set; }
        /// <summary>
        /// The visibility shown by the overlay is changed only by UpdateVisibility, so a toggle
        /// takes effect on screen only once the owner calls it back.
        /// </summary>
        private bool widgetVisible = true;

        public WidgetOverlayControl(VisualElement root, UitkTemplateScript widget) : base(root)
        {
            Widget = widget;
            statusLabel = root.AssertQ<Label>("StatusLabel");
            visibilityButton = root.AssertQ<Button>("VisibilityButton");
            heartRateButton = root.AssertQ<Button>("HrButton");
            editButton = root.AssertQ<Button>("EditButton");
            visibilityButton.Clicked(SwitchVisibility);
            visibilityButton.SetDisplay(widget is ICustomizableVisibility);
            heartRateButton.Clicked(SwitchHr);
            var hr = widget as ICustomizableHeartRate;
            heartRateButton.SetDisplay(hr != null);
            // The heart-rate button's off class mirrors the widget's current setting, and SwitchHr
            // reads it back to decide the next state.
            heartRateButton.EnableInClassList("off", hr != null && !hr.GetVisibility());
            SetHrButtonLabel(hr?.GetVisibility() == true);
            editButton.Clicked(() => (widget as ICustomizableEditation)?.OnCustomizeEdit());
            editButton.SetDisplay(widget is ICustomizableEditation);
            SetStatusLabel();
        }

        public void UpdateVisibility(bool visible)
        {
            // For a widget without visibility support, widgetVisible stays true, so its status
            // label never shows the disabled message.
            if(Widget is not ICustomizableVisibility)
                return;
            widgetVisible = visible;
            visibilityButton.EnableInClassList("off", !visible);
            visibilityButton.AssertQ<Label>().text = I18n.Get(visible ? "CustomizationScreenHideLabel" : "CustomizationScreenShowLabel").ToUpper();
            SetStatusLabel();
        }

        public static WidgetOverlayControl CreateFor(UitkTemplateScript widget, VisualTreeAsset asset)
        {
            if (widget is not ICustomizableVisibility && widget is not ICustomizableEditation &&
                widget is not ICustomizableHeartRate)
            {
                return null;
            }

            // Absolute positioning lets CustomizationScreen place the overlay over its widget by
            // setting left, top, width and height.
            var overlay = (VisualElement)asset.CloneTree();
            overlay.style.position = Position.Absolute;
            return new WidgetOverlayControl(overlay, widget);
        }

        private void SwitchVisibility()
        {
            bool visible = !widgetVisible;
            OnSwitchVisibility?.Invoke(Widget, visible);
        }

        private void SwitchHr()
        {
            // The off class means hidden, so its presence requests showing the graph and its
            // absence requests hiding it.
            SetHrWidgetVisibility(heartRateButton.ClassListContains("off"));
        }

        public void SetHrWidgetVisibility(bool visible)
        {
            if(Widget is not ICustomizableHeartRate hr)
                return;
            hr.SetVisibility(visible);
            heartRateButton.EnableInClassList("off", !visible);
            SetHrButtonLabel(visible);
            SetStatusLabel();          
        }

        private void SetHrButtonLabel(bool displayed)
        {
            heartRateButton.AssertQ<Label>().text = I18n.Get(displayed ? "CustomizationScreenHideLabel" : "CustomizationScreenShowLabel").ToUpper();
        }

        private void SetStatusLabel()
        {
            // A hidden heart-rate graph takes priority over the widget's disabled message, and an
            // empty text hides the label.
            if (Widget is ICustomizableHeartRate hr && !hr.GetVisibility())
            {
                statusLabel.text = I18n.Get("CustomizationScreenHRGraphHidden");
            }
            else if (Widget is ICustomizableVisibility cv && !widgetVisible)
            {
                statusLabel.text = cv.WidgetDisabledMessage;
            }
            else
            {
                statusLabel.text = string.Empty;
            }
            statusLabel.SetDisplay(!string.IsNullOrEmpty(statusLabel.text));
        }
    }
}
