/*
 * Replaces a ScrollView's built-in wheel scrolling with its own wheel handling and click-drag
 * scrolling. A static map links each scroll view to its manipulator, so nested views can find
 * their parent's manipulator and ProcessOffset can reach any registered view. A static lock lets
 * only the first view that is dragged more than 10 units keep scrolling until the mouse is
 * released. While a drag is active, the manipulator also listens to the input controller's
 * point-move event, so the drag ends as soon as the left button is no longer pressed.
 */
using System.Collections.Generic;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Scrollers
{
public class MouseScrollManipulator : MouseManipulator
{
    private const float ScrollSpeedFactor = 15f;
    private const float ScrollLockDistance = 10f;

    /// <summary>
    /// Static and shared by every instance, so an entry stays until its manipulator is
    /// unregistered.
    /// </summary>
    private static readonly Dictionary<ScrollView, MouseScrollManipulator> ScrollViewMap = new();
    /// <summary>
    /// Shared by all instances, so in nested views only the view holding the lock follows the drag
    /// until its release clears it.
    /// </summary>
    private static ScrollView lockedScrollInstance = null;
    
    private ScrollView scrollView;
    /// <summary>
    /// Set once at registration to the nearest ancestor ScrollView, or left null if there is none.
    /// </summary>
    private ScrollView higherScrollView;
    private bool isManipulating;
    /// <summary>
    /// Reset on each mouse down and summed along the view's scroll axis, then compared with
    /// ScrollLockDistance.
    /// </summary>
    private float cumulativeScrollDelta;
    
    protected override void RegisterCallbacksOnTarget()
    {
        scrollView = target as ScrollView;

        if (scrollView == null)
        {
            throw new System.ArgumentException(
                $"Manipulator {GetType().Name} registered on unsupported element of type {target?.GetType().Name}, needs ScrollView");
        }

        // Fix up value after hot-reload
        if (ScrollViewMap.TryGetValue(scrollView, out var foundManipulator))
        {
            // Detaches the previous manipulator on the same view and carries over its drag state,
            // so the view never has two sets of handlers.
            foundManipulator.UnregisterCallbacksFromTarget();
            isManipulating = foundManipulator.isManipulating;
        }

        LocateHigherScrollView();

        // Disable normal scroll logic
        scrollView.mouseWheelScrollSize = 0;

        target.RegisterCallback<MouseDownEvent>(OnMouseDown);
        target.RegisterCallback<MouseMoveEvent>(OnMouseMove);
        target.RegisterCallback<MouseUpEvent>(OnMouseUp);
        target.RegisterCallback<WheelEvent>(OnWheel);

        ScrollViewMap[scrollView] = this;
    }

    protected override void UnregisterCallbacksFromTarget()
    {
        target.UnregisterCallback<MouseDownEvent>(OnMouseDown);
        target.UnregisterCallback<MouseMoveEvent>(OnMouseMove);
        target.UnregisterCallback<MouseUpEvent>(OnMouseUp);
        target.UnregisterCallback<WheelEvent>(OnWheel);

        ScrollViewMap.Remove(scrollView);

        // Unsubscribes here as well as in ReleaseMouse, so a drag still active during
        // unregistration does not leave the handler subscribed.
        if (InputController.Instance.PointMove != null)
            InputController.Instance.PointMove -= PointMoved;
    }

    /// <summary>
    /// A view with no registered manipulator ignores the offset.
    /// </summary>
    public static void ProcessOffset(ScrollView scrollView, Vector2 offset)
    {
        if (ScrollViewMap.TryGetValue(scrollView, out var manipulator))
            manipulator.ApplyOffset(offset);
    }

    private void ApplyOffset(Vector2 offset)
    {
        if (scrollView.mode == ScrollViewMode.Horizontal)
            offset.y = 0;
        else if (scrollView.mode == ScrollViewMode.Vertical)
            offset.x = 0;

        // The offset is subtracted, so a mouse delta of (0, 5) from dragging down gives
        // scrollOffset.y -5 and the content follows the pointer.
        scrollView.scrollOffset -= offset;
    }

    private void OnMouseDown(MouseDownEvent e)
    {
        if (isManipulating)
            return;

        isManipulating = true;
        cumulativeScrollDelta = 0f;

        // Subscribing here lets PointMoved end the drag even when the button is released somewhere
        // this element gets no MouseUpEvent.
        InputController.Instance.PointMove += PointMoved;
    }

    private void OnMouseMove(MouseMoveEvent e)
    {
        if (!isManipulating)
            return;

        // Another view already holds the lock, so this one stays still.
        if (lockedScrollInstance != null && lockedScrollInstance != scrollView)
            return;

        ApplyOffset(e.mouseDelta);
        cumulativeScrollDelta += ExtractMagnitude(e.mouseDelta);

        // Mouse deltas of 4, 4 and 3 on the scroll axis sum to 11, which is more than 10, so this
        // view takes the lock on the third move.
        if (cumulativeScrollDelta > ScrollLockDistance && lockedScrollInstance == null)
        {
            lockedScrollInstance = scrollView;
        }
    }

    private void OnMouseUp(MouseUpEvent e) => ReleaseMouse();

    private void PointMoved()
    {
        if (!Mouse.current.leftButton.isPressed)
            ReleaseMouse();
    }

    private void ReleaseMouse()
    {
        if (!isManipulating)
            return;

        // Only the lock holder clears the lock, so releasing a nested view that never took it
        // leaves the holder's lock in place.
        if (lockedScrollInstance == scrollView)
            lockedScrollInstance = null;

        isManipulating = false;

        InputController.Instance.PointMove -= PointMoved;
    }

    private void OnWheel(WheelEvent evt)
    {
        // Wheel deltas are negated and scaled before ApplyOffset subtracts them, so a delta.y of 2
        // becomes -30 and raises scrollOffset.y by 30.
        var horizontalAxisMove = -evt.delta.x * ScrollSpeedFactor;
        var verticalAxisMove = -evt.delta.y * ScrollSpeedFactor;

        // The first branch runs unless a registered vertical ancestor surrounds a view that is not
        // vertical; in that case the vertical wheel part goes to the ancestor and only the
        // horizontal part stays here.
        if (higherScrollView == null ||
            !(ScrollViewMap.ContainsKey(higherScrollView) &&
              higherScrollView.mode == ScrollViewMode.Vertical &&
              scrollView.mode != ScrollViewMode.Vertical))
        {
            switch (scrollView.mode)
            {
                case ScrollViewMode.VerticalAndHorizontal:
                    ApplyOffset(new Vector2(horizontalAxisMove, verticalAxisMove));
                    break;
                case ScrollViewMode.Horizontal:
                    // A horizontal-only view also scrolls sideways on vertical wheel movement by
                    // adding both parts together.
                    ApplyOffset(new Vector2(horizontalAxisMove + verticalAxisMove, 0));
                    break;
                case ScrollViewMode.Vertical:
                    ApplyOffset(new Vector2(0, verticalAxisMove));
                    break;
            }
        }
        else if (ScrollViewMap.TryGetValue(higherScrollView, out var higherManipulator) &&
                 higherScrollView.mode == ScrollViewMode.Vertical &&
                 scrollView.mode != ScrollViewMode.Vertical)
        {
            higherManipulator.ApplyOffset(new Vector2(0, verticalAxisMove));
            ApplyOffset(new Vector2(horizontalAxisMove, 0));
        }
        else
        {
            return;
        }

        // Stopping the event keeps enclosing scroll views from applying the same wheel movement a
        // second time.
        evt.StopPropagation();
    }

    private float ExtractMagnitude(Vector2 delta)
    {
        // In two-axis mode the full vector length counts, so a delta of (3, 4) adds 5 toward the
        // lock distance.
        if (scrollView.mode == ScrollViewMode.Horizontal)
            return Mathf.Abs(delta.x);
        if (scrollView.mode == ScrollViewMode.Vertical)
            return Mathf.Abs(delta.y);
        else
            return delta.magnitude;
    }

    private void LocateHigherScrollView()
    {
        VisualElement visualParent = scrollView.parent;

        while (visualParent != null)
        {
            switch (visualParent)
            {
                case ScrollView scrollViewParent:
                    higherScrollView = scrollViewParent;
                    return;
            }

            visualParent = visualParent.parent;
        }
    }
}
}
