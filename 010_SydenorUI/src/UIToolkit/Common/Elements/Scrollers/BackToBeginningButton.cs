/*
 * Wires a button to a scroll view so that clicking it resets the scroll offset on the view's
 * scrolling axes to zero, and shows the button only once the view has scrolled away from its
 * start. Visibility is recomputed whenever a scroller's value changes or the view's geometry
 * changes, and the button starts hidden.
 */
using System;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Scrollers
{
public class BackToBeginningButton : UitkTemplateScript
{
    private readonly ScrollView scrollView;

    public BackToBeginningButton(Button button, ScrollView scrollView) : base(button)
    {
        this.scrollView = scrollView ?? throw new ArgumentNullException(nameof(scrollView));

        // The click action and the scroller subscriptions both follow the mode read here, so a
        // later change of scrollView.mode leaves the button working on the original axes.
        switch (scrollView.mode)
        {
            case ScrollViewMode.Vertical:
                button.Clicked(() => scrollView.scrollOffset = new Vector2(scrollView.scrollOffset.x, 0));
                scrollView.verticalScroller.valueChanged += _ => CheckVisibility();
                break;
            case ScrollViewMode.Horizontal:
                button.Clicked(() => scrollView.scrollOffset = new Vector2(0, scrollView.scrollOffset.y));
                scrollView.horizontalScroller.valueChanged += _ => CheckVisibility();
                break;
            case ScrollViewMode.VerticalAndHorizontal:
                button.Clicked(() => scrollView.scrollOffset = Vector2.zero);
                scrollView.verticalScroller.valueChanged += _ => CheckVisibility();
                scrollView.horizontalScroller.valueChanged += _ => CheckVisibility();
                break;
        }

        // Layout changes can move the offset without a scroller event, for example when content
        // shrinks, so visibility is also rechecked after each geometry change.
        scrollView.RegisterCallback<GeometryChangedEvent>(_ => CheckVisibility());

        SetDisplay(false);
    }

    private void CheckVisibility()
    {
        // When Platform.IsTvOs is true, the display state set in the constructor is never changed.
        if (Platform.IsTvOs)
            return;
        
        // The button shows only past a 25-unit threshold, so a small offset such as y = 10 keeps
        // it hidden while y = 30 shows it; in two-axis mode, either axis passing the threshold is
        // enough.
        bool displayOn = scrollView.mode switch
        {
            ScrollViewMode.Vertical => scrollView.scrollOffset.y > 25,
            ScrollViewMode.Horizontal => scrollView.scrollOffset.x > 25,
            _ => scrollView.scrollOffset.y > 25 || scrollView.scrollOffset.x > 25
        };

        SetDisplay(displayOn);
    }
}
}
