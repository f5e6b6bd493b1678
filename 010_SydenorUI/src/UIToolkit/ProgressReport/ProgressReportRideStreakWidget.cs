/*
 * Fills a strip of day cells and an optional weeks-streak block from a ride-streak view model. The
 * constructor collects the streak block and every "Day" cell in the template, then hides the
 * widget. Set shows the widget only when the model has days. It then walks the template cells by
 * index, hiding any cell past the model's day count and styling the rest as ridden and/or today.
 * Each shown cell gets a weekday abbreviation in the culture of the current I18n language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public class ProgressReportRideStreakWidget : UitkTemplateScript
    {
        private const string RiddenDayClass = "progress-report-ride-streak__day--ridden";
        private const string TodayClass = "progress-report-ride-streak__day--today";

        private readonly VisualElement streak;
        private readonly Label streakValueLabel;
        private readonly List<VisualElement> days;
        private readonly List<Label> dayNameLabels;

        public ProgressReportRideStreakWidget(VisualElement root) : base(root)
        {
            streak = root.AssertQ("Streak");
            streakValueLabel = streak.AssertQ<Label>("Value");

            // The template's Day cells fix the maximum number of days shown: model days beyond
            // this count are ignored.
            days = root.AssertQ("Days").Query("Day").ToList();
            // Index-aligned with days, so dayNameLabels[i] belongs to days[i].
            dayNameLabels = days.ConvertAll(x => x.AssertQ<Label>("Name"));

            SetDisplay(false);
        }

        public void Set(ProgressReportRideStreakViewModel rideStreak)
        {
            // `!= true` covers both a null model and HasDays being false.
            if (rideStreak?.HasDays != true)
            {
                SetDisplay(false);
                return;
            }

            SetDisplay(true);
            streak.SetDisplay(rideStreak.HasStreak);

            if (rideStreak.HasStreak)
            {
                // WeeksStreak is read with .Value, so HasStreak being true must mean it holds a
                // value.
                streakValueLabel.text = I18n.Get("ProgressReportRideStreakWeeks", rideStreak.WeeksStreak.Value);
            }

            for (var i = 0; i < days.Count; i++)
            {
                var day = days[i];
                // With 7 cells and 5 model days, cells 5 and 6 are hidden and skipped.
                var exists = i < rideStreak.Days.Count;
                day.SetDisplay(exists);

                if (!exists)
                {
                    continue;
                }

                var dayModel = rideStreak.Days[i];
                // Classes are set both on and off so that reused cells lose the state left by an
                // earlier Set.
                day.EnableInClassList(RiddenDayClass, dayModel.HasActivity);
                day.EnableInClassList(TodayClass, dayModel.IsToday);
                dayNameLabels[i].text = GetAbbreviatedDayName(dayModel.Date);
            }
        }

        /// <summary>
        /// Abbreviated day name (e.g. "Mon") in the culture of the current I18n language.
        /// </summary>
        private string GetAbbreviatedDayName(DateTime date)
        {
            return GetCurrentCulture().DateTimeFormat.GetAbbreviatedDayName(date.DayOfWeek);
        }

        private CultureInfo GetCurrentCulture()
        {
            var lang = ((I18nManager)I18n.Instance).Lang;

            // An unknown or null language name makes the constructor throw, and the fallback is
            // the invariant culture.
            try
            {
                return new CultureInfo(lang);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to get culture info for language {Lang}, using invariant culture", lang);
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
