/*
 * Reports when the pointer enters, moves over and leaves an element by checking its local pointer
 * position on every PointMove of InputController.Instance, not through the element's own pointer
 * events. The subscription exists only while the target is attached to a panel. The tracking flag
 * makes OnEnter and OnLeave fire once per crossing of the content rect.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Utils
{
  public class HoverManipulator : Manipulator
  {
    public System.Action OnEnter { get; set; }
    public System.Action<Vector2> OnHover { get; set; }
    public System.Action OnLeave { get; set; }

    /// <summary>
    /// True while the last checked pointer position was inside the content rect.
    /// </summary>
    bool tracking;

    protected override void RegisterCallbacksOnTarget()
    {
      target.RegisterCallback<AttachToPanelEvent>(OnAttachToPanelEventInternal);
      target.RegisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEventInternal);

      // An element that is already on a panel gets no attach event, so the subscription is made
      // here at once.
      if (target.panel != null)
      {
        OnAttachToPanelEventInternal(null);
      }
    }

    protected override void UnregisterCallbacksFromTarget()
    {
      // The panel callbacks are removed here; if still on a panel, the PointMove subscription is
      // dropped now as well.
      target.UnregisterCallback<AttachToPanelEvent>(OnAttachToPanelEventInternal);
      target.UnregisterCallback<DetachFromPanelEvent>(OnDetachFromPanelEventInternal);

      if (target.panel != null)
        OnDetachFromPanelEventInternal(null);
    }

    private void OnAttachToPanelEventInternal(AttachToPanelEvent a)
    {
      var io = InputController.Instance;

      io.PointMove += PointMoved;
    }

    private void OnDetachFromPanelEventInternal(DetachFromPanelEvent a)
    {
      var io = InputController.Instance;
      io.PointMove -= PointMoved;
    }

    private void PointMoved()
    {
      Vector2 t_Point = target.GetLocalPointerPosition();

      // contentRect excludes padding and border, so a pointer over those counts as outside.
      if (target.contentRect.Contains(t_Point))
      {
        if (!tracking)
          OnEnter?.Invoke();

        tracking = true;
        OnHover?.Invoke(t_Point);
      }
      else
      {
        if (tracking)
        {
          OnLeave?.Invoke();
          tracking = false;
        }
      }
    }
  }
}
