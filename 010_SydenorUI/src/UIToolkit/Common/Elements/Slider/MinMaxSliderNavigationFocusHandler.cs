/*
 * Marks which part of a MinMaxSlider is the navigation target by toggling a
 * "navigation-focus-target" class on its two thumbs and its dragger. The marks are updated on
 * focus and on navigation submit, and cleared on blur and on detach. Event handlers are registered
 * only while the slider is attached to a panel.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Logging;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Slider
{
public class MinMaxSliderNavigationFocusHandler
{
    private readonly MinMaxSlider slider;
    private readonly VisualElement dragMinThumb;
    private readonly VisualElement dragMaxThumb;
    private readonly VisualElement dragElement;

    public MinMaxSliderNavigationFocusHandler(MinMaxSlider slider)
    {
        this.slider = slider ?? throw new ArgumentNullException(nameof(slider));
        // The thumbs and dragger are looked up once, by the slider's own USS class names, when the
        // handler is constructed.
        dragMinThumb = slider.AssertQ(className: MinMaxSlider.minThumbUssClassName);
        dragMaxThumb = slider.AssertQ(className: MinMaxSlider.maxThumbUssClassName);
        dragElement = slider.AssertQ(className: MinMaxSlider.draggerUssClassName);

        slider.RegisterCallback<AttachToPanelEvent>(AttachToPanel);
        slider.RegisterCallback<DetachFromPanelEvent>(DetachFromPanel);

        // A slider that is already on a panel will not raise AttachToPanelEvent again, so the
        // handlers are registered right away.
        if (slider.panel != null)
        {
            AttachToPanel(null);
        }
    }

    private void AttachToPanel(AttachToPanelEvent a)
    {
        slider.RegisterCallback<NavigationSubmitEvent>(NavigationSubmit);
        slider.RegisterCallback<FocusEvent>(Focused);
        slider.RegisterCallback<BlurEvent>(Unfocused);
    }

    private void DetachFromPanel(DetachFromPanelEvent a)
    {
        slider.UnregisterCallback<NavigationSubmitEvent>(NavigationSubmit);
        slider.UnregisterCallback<FocusEvent>(Focused);
        slider.UnregisterCallback<BlurEvent>(Unfocused);
        // Clearing on detach stops a highlight from staying on the slider while it is off the
        // panel.
        ClearFocusClasses();
    }

    void NavigationSubmit(NavigationSubmitEvent a) => UpdateFocusClasses();
    void Focused(FocusEvent a) => UpdateFocusClasses();
    void Unfocused(BlurEvent a) => ClearFocusClasses();

    private void UpdateFocusClasses()
    {
        // Marks every part that has the movable class, but a movable dragger takes precedence, so
        // the thumbs are then left unmarked.
        dragMinThumb.EnableInClassList("navigation-focus-target",
            dragMinThumb.ClassListContains(MinMaxSlider.movableUssClassName) &&
            !dragElement.ClassListContains(MinMaxSlider.movableUssClassName));

        dragMaxThumb.EnableInClassList("navigation-focus-target",
            dragMaxThumb.ClassListContains(MinMaxSlider.movableUssClassName) &&
            !dragElement.ClassListContains(MinMaxSlider.movableUssClassName));

        dragElement.EnableInClassList("navigation-focus-target",
            dragElement.ClassListContains(MinMaxSlider.movableUssClassName));
    }

    private void ClearFocusClasses()
    {
        dragMinThumb.RemoveFromClassList("navigation-focus-target");
        dragMaxThumb.RemoveFromClassList("navigation-focus-target");
        dragElement.RemoveFromClassList("navigation-focus-target");
    }
}
}
