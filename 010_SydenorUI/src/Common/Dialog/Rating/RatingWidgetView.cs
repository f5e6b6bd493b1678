/*
 * Adds mouse-hover preview to the rating stars. Each button gets an EventTrigger: entering a
 * button shows its rating, and leaving it resets the rating to zero. Both events request a new
 * layout.
 */
using Sydenor.UI.Common.Rating;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public class RatingWidgetView : InteractiveRatingView
    {
        /// <summary>
        /// Resource paths of the normal and hovered star images used by the base view.
        /// </summary>
        protected override string StarPath => "Images/Rating/rating_w_star_default";
        protected override string HoveredStarPath => "Images/Rating/rating_w_star_hover";

        protected override void Initialize()
        {
            base.Initialize();

            foreach (var button in Buttons)
            {
                var eventTrigger = button.gameObject.AddComponent<EventTrigger>();

                var pointerEnter = new EventTrigger.Entry();
                pointerEnter.eventID = EventTriggerType.PointerEnter;
                // Each lambda captures its own button, because foreach gives a new variable per
                // iteration.
                pointerEnter.callback.AddListener(eventData => OnHoverIn(button.gameObject));
                eventTrigger.triggers.Add(pointerEnter);

                var pointerExit = new EventTrigger.Entry();
                pointerExit.eventID = EventTriggerType.PointerExit;
                pointerExit.callback.AddListener(eventData => OnHoverOut());
                eventTrigger.triggers.Add(pointerExit);
            }
        }

        protected virtual void OnHoverIn(GameObject hoveredButton)
        {
            // The index is zero-based, so hovering the third button gives 2 and shows rating 3. A
            // button that is not found gives -1 and leaves the rating as it is.
            var rating = Array.FindIndex(Buttons, button => button.gameObject == hoveredButton);
            if (rating != -1)
            {
                SetRating(rating + 1);
            }
            NeedsLayoutChildren = true;
        }

        protected virtual void OnHoverOut()
        {
            // Zero clears the hover preview.
            SetRating(0);
            NeedsLayoutChildren = true;
        }
    }
}
