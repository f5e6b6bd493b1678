/*
 * Builds an hour picker from two groups of hour elements in a template: the first group's index is
 * the hour, and the second group's index plus 12 is the hour. Clicking an hour highlights it
 * through Show and then reports it through HourSelected. The Cancel button and a navigation cancel
 * both raise Cancelled. When the culture's short time pattern is 24-hour, the labels are rewritten
 * as "hour:00" and the part-of-day label is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.EventSearch
{
    public class TimePickerControl : UitkTemplateScript
    {
        private const string SelectedClass = "selected";
        
        private readonly List<VisualElement> hourElements;
        
        /// <summary>
        /// Falls back to the first hour element when none carries the selected class.
        /// </summary>
        public VisualElement DefaultFocusOnOpen => hourElements.FirstOrDefault(x => x.ClassListContains(SelectedClass)) ?? hourElements[0];

        public Action<int> HourSelected { get; set; }

        public Action Cancelled { get; set; }


        public TimePickerControl(VisualElement root) : base(root)
        {
            
            root.AssertQ("Header").AssertQ<Button>("Cancel").Clicked(() =>
            {
                Cancelled?.Invoke();
            });

            var hoursOne = root.AssertQ("HoursOne").Query<VisualElement>(className: "time-selector__hour").ToList();
            var hoursTwo = root.AssertQ("HoursTwo").Query<VisualElement>(className: "time-selector__hour").ToList();

            // Combines all hour elements in increasing order
            hourElements = new List<VisualElement>(24); // hours [0, 11] + hours [12, 23]
            hourElements.AddRange(hoursOne);
            hourElements.AddRange(hoursTwo);

            // For clicking on hours, the index is the hour for the first 12 elements
            for (var i = 0; i < hoursOne.Count; i++)
            {
                // Copying i into a local gives each click handler its own value, because a for
                // loop's variable is shared by every closure.
                var hour = i; // the index is the hour for the first 12 elements
                hoursOne[i].Clicked(() => OnHourClicked(hour));
            }

            // For the second set of hours, the index + 12 is the hour
            for (var i = 0; i < hoursTwo.Count; i++)
            {
                // For example, the third element of the second group (i = 2) reports hour 14.
                var hour = i + 12;
                hoursTwo[i].Clicked(() => OnHourClicked(hour));
            }

            // If 24-hour clock, apply the date time format
            if (Is24HourClock())
            {
                Apply24HourLabels(hoursOne, hoursTwo);
            }
            
            // A navigation cancel, such as escape or back, behaves like the Cancel button.
            root.RegisterCallback<NavigationCancelEvent>(_ =>
            {
                Cancelled?.Invoke();
            });
        }

        public void Show(int? currentHour)
        {
            for (var i = 0; i < hourElements.Count; i++)
            {
                // HourToIndex returns the hour unchanged, so hour 14 selects hourElements[14], and
                // a null hour clears every selection.
                var selected = currentHour.HasValue && HourToIndex(currentHour.Value) == i;
                
                hourElements[i].EnableInClassList(SelectedClass, selected);
            }
        }

        private void OnHourClicked(int hour)
        {
            // The highlight is updated before listeners are notified.
            Show(hour);
            HourSelected?.Invoke(hour);
        }

        private static int HourToIndex(int hour) => hour;

        private static bool Is24HourClock()
        {
            var format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // "HH:mm" counts as 24-hour, while "h:mm tt" does not.
            return !format.Contains('h') && format.Contains('H');
        }

        private static void Apply24HourLabels(List<VisualElement> hoursOne, List<VisualElement> hoursTwo)
        {
            for (int i = 0; i < hoursOne.Count; i++)
            {
                SetHourLabel(hoursOne[i], i);
            }

            for (int i = 0; i < hoursTwo.Count; i++)
            {
                SetHourLabel(hoursTwo[i], i + 12);
            }
        }

        private static void SetHourLabel(VisualElement hourEl, int hour)
        {
            hourEl.AssertQ<Label>("Number").text = $"{hour}:00";
            hourEl.AssertQ<Label>("PartOfDay").SetDisplay(false);
        }
    }
}
