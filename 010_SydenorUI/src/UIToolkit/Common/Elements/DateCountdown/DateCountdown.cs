/*
 * A countdown to a target date, shown as separate days, hours and minutes labels. The unit labels
 * are localized once in the constructor, and the numbers are recomputed from the current UTC time
 * each minute and whenever SetCountdown gives a new target.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.DateCountdown
{
    public class DateCountdown : UitkTemplateScript
    {
        private readonly Label daysLabel;
        private readonly Label hoursLabel;
        private readonly Label minutesLabel;
        /// <summary>
        /// Until SetCountdown is called this holds default(DateTime), which always lies in the
        /// past, so the labels show zeros.
        /// </summary>
        private System.DateTime targetDate;

        public DateCountdown(VisualElement root) : base(root)
        {
            var days = root.AssertQ<VisualElement>("Days");
            daysLabel = days.AssertQ<Label>("Number");
            days.AssertQ<Label>("Unit").text = Backend.Translation.I18n.Get("DateCountdownDays");

            var hours = root.AssertQ<VisualElement>("Hours");
            hoursLabel = hours.AssertQ<Label>("Number");
            hours.AssertQ<Label>("Unit").text = Backend.Translation.I18n.Get("DateCountdownHours");

            var minutes = root.AssertQ<VisualElement>("Minutes");
            minutesLabel = minutes.AssertQ<Label>("Number");
            minutes.AssertQ<Label>("Unit").text = Backend.Translation.I18n.Get("DateCountdownMinutes");

            // Minutes are the smallest unit shown, so refreshing once a minute keeps the display
            // current.
            RegisterUpdateFunc(UpdateCountdown, System.TimeSpan.FromMinutes(1));
        }

        public void SetCountdown(System.DateTime targetDate)
        {
            this.targetDate = targetDate;
            UpdateCountdown();
        }

        private void UpdateCountdown()
        {
            // The target is compared with UtcNow, so callers are expected to pass a UTC time;
            // DateTime subtraction ignores Kind.
            var timespan = targetDate - System.DateTime.UtcNow;
            // A target that has passed shows 0 0 0 rather than negative numbers.
            if (timespan.TotalSeconds < 0)
            {
                daysLabel.text = "0";
                hoursLabel.text = "0";
                minutesLabel.text = "0";
            }
            else
            {
                // These are the time span's components, not totals: 1 day 3 h 20 min 50 s shows 1,
                // 3, 20, and the seconds are dropped.
                daysLabel.text = timespan.Days.ToString();
                hoursLabel.text = timespan.Hours.ToString();
                minutesLabel.text = timespan.Minutes.ToString();
            }
        }
    }
}
