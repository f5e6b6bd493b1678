/*
 * Adds ScrollView helpers that compute a scroll delta to bring a target element into view, either
 * within margins, centered, or at an end chosen by a USS class on the target. ScrollToWithMargin
 * applies that delta at once. ScrollToItemAndHighlight tags the item to be centered, waits for its
 * layout, animates the offset with cubic easing, then adds a highlight class for a set time. Its
 * classes are removed when it finishes or is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Logging;
using UnityEngine;
using UnityEngine.UIElements;
using ILogger = NLog.ILogger;

namespace Sydenor.UI.UIToolkit.Common.Elements.Scrollers
{
public static class ScrollViewExtensions
{
    /// <summary>
    /// Lets the mouse wheel (and a drag) scroll this view while the pointer is over it, for a
    /// scroll view the screen did not set up when it was built.
    /// </summary>
    public static void EnableHoverWheelScrolling(this ScrollView me)
    {
        me.AddManipulator(new MouseScrollManipulator());
    }

    private static readonly ILogger Log = SydenorLogger.GetLogger();
    
    /// <summary>
    /// A target carrying one of these classes is scrolled to the top, to the bottom or to the
    /// center instead of just into view.
    /// </summary>
    public const string NavigateToTopClassName = "navigation-top";
    public const string NavigateToBottomClassName = "navigation-bottom";
    public const string NavigateCenterClassName = "navigation-center";

    /// <summary>
    /// verticalMargins.x is the space kept above the target and .y the space below;
    /// horizontalMargins.x is the space on the left and .y on the right.
    /// </summary>
    public static void ScrollToWithMargin(this ScrollView me,
        VisualElement target,
        Vector2 verticalMargins,
        Vector2 horizontalMargins)
    {
        me.scrollOffset += me.FindDeltaPositionWithMargin(target, verticalMargins, horizontalMargins);
    }

    public static async Task ScrollToItemAndHighlight(this ScrollView me, IScrollTargetElement item, float scrollSpeed, float highlightDuration, float timeoutSeconds = 10f, CancellationToken cts = default)
    {
        // Returns before adding any class when the item is null or either of its elements is
        // missing.
        if (item?.FocusingElement == null || item?.HighlightingElement == null)
            return;
        
        using var timeoutCts = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds));
        // Either the timeout or the caller's token cancels the wait, the animation and the
        // highlight delay.
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, cts);
        CancellationToken token = linkedCts.Token;
        
        // The class must be on the element before the delta is computed, so that
        // FindDeltaPositionWithMargin picks the centering case.
        item.FocusingElement.AddToClassList(NavigateCenterClassName);
        
        // wait for layout calculations if not yet available
        while ((float.IsNaN(item.FocusingElement.layout.width) || float.IsNaN(item.FocusingElement.layout.height)) && !token.IsCancellationRequested)
        {
            await Awaitable.NextFrameAsync();
        }
        
        // Layout is still unknown only when cancellation stopped the wait, so the class is removed
        // and nothing scrolls.
        if (float.IsNaN(item.FocusingElement.layout.width) || float.IsNaN(item.FocusingElement.layout.height))
        {
            item.FocusingElement.RemoveFromClassList(NavigateCenterClassName);
            return;
        }

        Vector2 startOffset = me.scrollOffset;
        Vector2 scrollDelta = me.FindDeltaPositionWithMargin(item.FocusingElement, Vector2.zero, Vector2.zero);
        Vector2 targetOffset = startOffset + scrollDelta;
        float totalDistance = Vector2.Distance(startOffset, targetOffset);
        
        // calculate duration based on Sq Root of distance 
        float scrollDuration = (scrollSpeed > 0 && totalDistance > 0) 
            ? Mathf.Sqrt(totalDistance) / scrollSpeed 
            : 0.0f; 

        if (scrollDuration > 0)
        {
            // ease in-out cubic animation
            float elapsedTime = 0f;
            while (elapsedTime < scrollDuration)
            {
                if (token.IsCancellationRequested) break;

                elapsedTime += Time.deltaTime;
                float t = Mathf.Clamp01(elapsedTime / scrollDuration);
                // At t = 0.25 this gives 0.0625 and at t = 0.75 it gives 0.9375, so motion is slow
                // at both ends and fastest in the middle.
                float smoothStep = t < 0.5f 
                    ? 4f * t * t * t 
                    : 1f - Mathf.Pow(-2f * t + 2f, 3f) * 0.5f;

                me.scrollOffset = Vector2.Lerp(startOffset, targetOffset, smoothStep);

                await Awaitable.NextFrameAsync(token);
            }
        }
        
        //Ensure the scroll ends at the exact target position
        me.scrollOffset = targetOffset;
        
        item.HighlightingElement.EnableInClassList("highlighted", true);
        try
        {
            // Cancelling the delay ends the highlight early; the finally block clears both classes
            // on every path that reaches this point.
            await Task.Delay(TimeSpan.FromSeconds(highlightDuration), token);
        }
        catch (TaskCanceledException ex)
        {
            Log.Info($"ScrollToItemAndHighlight was canceled. Reason: {ex.Message}");
        }
        finally
        {
            item.HighlightingElement.EnableInClassList("highlighted", false);
            item.FocusingElement.RemoveFromClassList(NavigateCenterClassName);
        }
    }

    private static Vector2 FindDeltaPositionWithMargin(
        this ScrollView me,
        VisualElement target,
        Vector2 verticalMargins,
        Vector2 horizontalMargins)
    {
        // Maps the target into content coordinates, and then shifts the view's rect by the current
        // offset so that both rects describe the same space.
        Rect ourLocalRect = target.ChangeCoordinatesTo(me.contentContainer, target.contentRect);
        Rect scrollWindow  = me.contentRect;
        scrollWindow.position += me.scrollOffset;

        Vector2 delta = Vector2.zero;

        if (target.ClassListContains(NavigateToTopClassName))
        {
            // float.MinValue or float.MaxValue is added to the offset, asking for the extreme
            // start or end of the content rather than an exact position.
            delta.y = float.MinValue;
        }
        else if (target.ClassListContains(NavigateToBottomClassName))
        {
            delta.y = float.MaxValue;
        }
        else if (target.ClassListContains(NavigateCenterClassName))
        {
            Vector2 targetElementCenterLocal = ourLocalRect.position + ourLocalRect.size * 0.5f;
            Vector2 scrollWindowCenterLocal = scrollWindow.size * 0.5f;
            
            // With a target center at y 500, a window height of 200 and an offset of 100, delta is
            // 500 - 100 - 100 = 300, so the new offset of 400 shows the range 400 to 600 around
            // the target.
            delta = targetElementCenterLocal - scrollWindowCenterLocal - me.scrollOffset;
        }
        else // default behavior, scroll so that the item is visible in the given margins
        {
            if (scrollWindow.yMax < ourLocalRect.yMax + verticalMargins.y)
            {
                delta.y = ourLocalRect.yMax - scrollWindow.yMax  + verticalMargins.y;
            }

            // This check runs after the bottom one, so a target taller than the window is aligned
            // to its top: with a window of 100 to 300 and a target of 50 to 350, delta is -50.
            if (scrollWindow.yMin > ourLocalRect.yMin - verticalMargins.x)
            {
                delta.y = ourLocalRect.yMin - scrollWindow.yMin - verticalMargins.x;
            }
        }

        // The horizontal checks run for every case, so when the target sticks out sideways they
        // replace the x delta from centering.
        if (scrollWindow.xMax < ourLocalRect.xMax + horizontalMargins.y)
        {
            delta.x = ourLocalRect.xMax - scrollWindow.xMax + horizontalMargins.y;
        }

        if (scrollWindow.xMin > ourLocalRect.xMin - horizontalMargins.x)
        {
            delta.x = ourLocalRect.xMin - scrollWindow.xMin - horizontalMargins.x;
        }

        // The axis the view cannot scroll is zeroed, so no offset change is asked for on it.
        switch (me.mode)
        {
            case ScrollViewMode.Vertical:
                delta.x = 0;
                break;
            case ScrollViewMode.Horizontal:
                delta.y = 0;
                break;
        }

        return delta;
    }
}
}
