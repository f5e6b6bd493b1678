/*
 * A ScrollRect that can be nested inside ParentScrollRect. It hands drags and wheel scrolls to the
 * parent when they run along an axis this view does not scroll. The drag decision is made once in
 * OnBeginDrag and stored in routeToParent. OnDrag and OnEndDrag reuse that decision, and OnEndDrag
 * clears it for the next gesture. Wheel scrolling is decided per event by its dominant axis.
 */
using PeldaRia.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PeldaRia.UI.Components
{
    public class CustomScrollRect : ScrollRect
    {
        /// <summary>
        /// Routing decision for the current drag; shared by the begin, drag and end handlers.
        /// </summary>
        bool routeToParent = false;

        public ScrollRect ParentScrollRect { get; set; }

        public override void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // Both views get the potential drag, so whichever one ends up taking the drag has been
            // prepared.
            if (ParentScrollRect != null)
            {
                ParentScrollRect.OnInitializePotentialDrag(eventData);
            }
            base.OnInitializePotentialDrag(eventData);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (ParentScrollRect == null)
            {
                routeToParent = false;
            }
            else if (!horizontal && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }
            else if (!vertical && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
            {
                routeToParent = true;
            }
            else
            {
                routeToParent = false;
            }

            if (routeToParent)
            {
                if (ParentScrollRect != null)
                {
                    ParentScrollRect.OnBeginDrag(eventData);
                }
            }
            else
            {
                base.OnBeginDrag(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            if (routeToParent)
            {
                if (ParentScrollRect != null)
                {
                    ParentScrollRect.OnDrag(eventData);
                }
            }
            else
            {
                base.OnDrag(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            if (routeToParent)
            {
                if (ParentScrollRect != null)
                {
                    ParentScrollRect.OnEndDrag(eventData);
                }
            }
            else
            {
                base.OnEndDrag(eventData);
            }
            // Cleared so the next gesture is routed afresh.
            routeToParent = false;
        }

        public override void OnScroll(PointerEventData data)
        {
            if (Platform.IsMac)
            {
                // On Mac the horizontal wheel component is sign-flipped before any routing.
                data.scrollDelta *= new Vector2(-1, 1);
            }
            if (ParentScrollRect != null)
            {
                // A zero delta has no axis to route by, so this view handles it.
                if (data.scrollDelta == Vector2.zero)
                {
                    base.OnScroll(data);
                    return;
                }
                // The dominant axis is kept and the other is zeroed, so only one view moves; equal
                // magnitudes count as vertical. If neither view scrolls along that axis, the event
                // is dropped.
                if (Mathf.Abs(data.scrollDelta.y) >= Mathf.Abs(data.scrollDelta.x))
                {
                    data.scrollDelta = new Vector2(0, data.scrollDelta.y);
                    if (vertical)
                    {
                        base.OnScroll(data);
                    }
                    else if (ParentScrollRect.vertical)
                    {
                        ParentScrollRect.OnScroll(data);
                    }
                }
                else
                {
                    data.scrollDelta = new Vector2(data.scrollDelta.x, 0);
                    if (horizontal)
                    {
                        base.OnScroll(data);
                    }
                    else if (ParentScrollRect.horizontal)
                    {
                        ParentScrollRect.OnScroll(data);
                    }
                }
            }
            else
            {
                base.OnScroll(data);
            }
        }
    }
}
