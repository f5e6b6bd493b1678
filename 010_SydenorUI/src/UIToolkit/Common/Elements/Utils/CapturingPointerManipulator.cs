/*
 * Turns one element's pointer, wheel and navigation-submit events into higher-level callbacks such
 * as click, double click, hover, drag and wheel. A pointer down captures that pointer and starts a
 * manipulation. Moves from the same pointer turn into a drag once they pass a small distance. The
 * matching pointer up releases capture and picks click, double click or drag end. The
 * isManipulating, drag and capturedPointerId fields carry this state between handlers, and
 * LetGoOfTracking or a pointer cancel end a manipulation without firing a click.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
  public class CapturingPointerManipulator : Manipulator
  {
    /// <summary>
    /// The distance is measured from startPosition, and only a distance strictly greater than this
    /// value counts as a drag.
    /// </summary>
    private const float DragThreshold = 3f; // in px

    protected bool isManipulating;
    protected Vector2 startPosition;
    protected bool drag;
    /// <summary>
    /// This is the pointer id from the last pointer down; move, up, leave and cancel events from
    /// any other pointer are ignored.
    /// </summary>
    private int capturedPointerId;

    public System.Action<Vector2> OnDown { get; set; }
    public System.Action<Vector2> OnClick { get; set; }
    public System.Action<Vector2> OnDoubleClick { get; set; }
    public System.Action<Vector2> OnHover { get; set; }
    public System.Action<Vector2, Vector2> OnDrag { get; set; }
    public System.Action<Vector2> OnDragEnd { get; set; }
    public System.Action<Vector2> OnUp { get; set; }
    public System.Action OnLeave { get; set; }
    public System.Action<Vector2, Vector2> OnWheel { get; set; }

    protected override void RegisterCallbacksOnTarget()
    {
      target.RegisterCallback<PointerDownEvent>(OnPointerDownInternal);
      target.RegisterCallback<PointerMoveEvent>(OnPointerMoveInternal);
      target.RegisterCallback<PointerUpEvent>(OnPointerUpInternal);
      target.RegisterCallback<PointerLeaveEvent>(OnPointerLeaveInternal);
      target.RegisterCallback<PointerCancelEvent>(OnPointerCancelInternal);
      target.RegisterCallback<WheelEvent>(OnWheelInternal);
      target.RegisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
    }

    protected override void UnregisterCallbacksFromTarget()
    {
      target.UnregisterCallback<PointerDownEvent>(OnPointerDownInternal);
      target.UnregisterCallback<PointerMoveEvent>(OnPointerMoveInternal);
      target.UnregisterCallback<PointerUpEvent>(OnPointerUpInternal);
      target.UnregisterCallback<PointerLeaveEvent>(OnPointerLeaveInternal);
      target.UnregisterCallback<PointerCancelEvent>(OnPointerCancelInternal);
      target.UnregisterCallback<WheelEvent>(OnWheelInternal);
      target.UnregisterCallback<NavigationSubmitEvent>(OnNavigationSubmitInternal);
    }


    /// <summary>
    /// A keyboard or gamepad submit counts as a click at the zero position, and the event only
    /// stops propagating when something listens for clicks.
    /// </summary>
    private void OnNavigationSubmitInternal(NavigationSubmitEvent e)
    {
      if (OnClick != null)
      {
        OnClick(Vector2.zero);
        e.StopPropagation();
      }
    }

    private void OnPointerDownInternal(PointerDownEvent e)
    {
      // A second press during a manipulation, for example from another pointer, is swallowed so it
      // cannot restart the capture.
      if (isManipulating)
      {
        e.StopImmediatePropagation();
        return;
      }

      if (OnDown != null)
      {
        OnDown(e.localPosition);
        e.StopPropagation();
      }

      isManipulating = true;

      target.SetActivePseudoState(true);
      target.CapturePointer(e.pointerId);
      capturedPointerId = e.pointerId;

      // This is a panel-space position, used only for the drag distance test; the callbacks get
      // element-local positions instead.
      startPosition = e.position;
      drag = false;

      e.StopPropagation();
    }
    private void OnPointerMoveInternal(PointerMoveEvent e)
    {
      if (e.pointerId != capturedPointerId)
        return;

      if (isManipulating && !drag)
      {
        // Example: a start at (10,10) and a move to (12,12) is about 2.8 px, so it is still a
        // press; a move to (13,12) is about 3.6 px and sets drag for the rest of this press.
        if (((Vector2)e.position - startPosition).magnitude > DragThreshold)
        {
          drag = true;
        }
      }

      if (isManipulating)
      {
        if (OnDrag != null && drag)
        {
          OnDrag(e.localPosition, e.deltaPosition);
          e.StopPropagation();
          return;
        }
      }
      else
      {
        // Hover only reaches OnHover when no press is being tracked, and the pointer id must still
        // match the last captured one.
        if (OnHover != null)
        {
          OnHover(e.localPosition);
          e.StopPropagation();
          return;
        }
      }
    }
    private void OnPointerUpInternal(PointerUpEvent e)
    {
      if (!isManipulating)
        return;
      if (e.pointerId != capturedPointerId)
        return;

      if (OnUp != null)
      {
        OnUp(e.localPosition);
        e.StopPropagation();
      }

      // OnUp runs before capture is released and before the active pseudo state is cleared.
      target.ReleasePointer(capturedPointerId);
      isManipulating = false;

      target.SetActivePseudoState(false);

      if (!drag && OnClick != null)
      {
        OnClick(e.localPosition);
      }

      // A double click also fires OnClick first: clickCount 2 calls OnClick then OnDoubleClick, 3
      // calls only OnClick, and 4 calls both again.
      if (!drag && e.clickCount % 2 == 0 && OnDoubleClick != null)
      {
        OnDoubleClick(e.localPosition);
      }

      if (drag && OnDragEnd != null)
      {
        OnDragEnd(e.localPosition);
      }

      drag = false;

      e.StopPropagation();
    }

    /// <summary>
    /// Ends a manipulation from outside without calling OnUp, OnClick or OnDragEnd; the drag flag
    /// keeps its value until the next pointer down resets it.
    /// </summary>
    public void LetGoOfTracking()
    {
      if (!isManipulating)
        return;
      target.ReleasePointer(capturedPointerId);
      isManipulating = false;

      target.SetActivePseudoState(false);
    }
    private void OnPointerLeaveInternal(PointerLeaveEvent e)
    {
      // A leave is not reported while a press is being tracked.
      if (isManipulating)
        return;
      if (e.pointerId != capturedPointerId)
        return;

      if (OnLeave != null)
      {
        OnLeave();
        e.StopPropagation();
      }
    }

    private void OnPointerCancelInternal(PointerCancelEvent e)
    {
      if (e.pointerId != capturedPointerId)
        return;
      // A cancel ends any tracking without click or drag-end callbacks, then reports a leave.
      if (isManipulating)
        LetGoOfTracking();

      if (OnLeave != null)
      {
        OnLeave();
        e.StopPropagation();
      }
    }

    /// <summary>
    /// Wheel events are not tied to a captured pointer and are passed on with the local mouse
    /// position and the scroll delta.
    /// </summary>
    private void OnWheelInternal(WheelEvent e)
    {
      if (OnWheel != null)
      {
        OnWheel(e.localMousePosition, e.delta);
        e.StopPropagation();
      }
    }
  }
}
