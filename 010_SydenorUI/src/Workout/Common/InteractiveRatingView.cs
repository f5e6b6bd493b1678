/*
 * Turns the five icons of a rating view into buttons. A click reports the chosen rating, from 1 to
 * 5, through RatingChangedAction and then shows that rating.
 */
namespace Sydenor.UI.Workout.Common
{
    using System;
    using Sydenor.UI.Common;
    using UnityEngine;
    using UnityEngine.UI;

    public class InteractiveRatingView : RatingView
    {
        public Action<int> RatingChangedAction { get; set; }

        protected override void Initialize()
        {
            base.Initialize();
            for (int i = 0; i < 5; i++)
            {
                var icon = GetIcon(i);
                Button button = icon.AddComponent<Button>();
                icon.AddComponent<MouseOverPointer>();
                button.onClick.AddListener(() =>
                {
                    // The rating comes from the icon's position among this view's children, looked
                    // up at click time, not from the loop counter.
                    RatingChangedAction?.Invoke(GetIndex(icon.transform) + 1);
                    SetRating(GetIndex(icon.transform) + 1);
                });
            }
        }

        /// <summary>
        /// Returns -1 when t is not a direct child, which would give a rating of 0.
        /// </summary>
        private int GetIndex(Transform t)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                if(transform.GetChild(i) == t)
                {
                    return i;
                }
            }

            return -1;
        }
    }
}
