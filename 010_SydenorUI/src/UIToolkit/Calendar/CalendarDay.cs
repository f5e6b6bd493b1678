/*
 * Builds one day cell of a calendar from a UXML template: a header with the upper-cased short
 * weekday name, the day number and a "today" tag, then one CalendarItem per entry in the day's
 * data. The item template is taken from a placeholder child and cloned for each entry. The weekday
 * name follows the current app language, and falls back to the invariant culture when that
 * language has no .NET culture.
 */
using System;
using System.Globalization;
using Sydenor.Backend.TrainingCalendar.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Calendar
{
    public class CalendarDay : UitkTemplateScript
    {
        private readonly Label dayName;
        private readonly Label dayNumber;
        private readonly VisualElement todayTag;

        private readonly VisualElement content;
        
        public CalendarDay(VisualElement root, CalendarDayData data) : base(root)
        {
            var date = root.AssertQ("Date");
            dayName = date.AssertQ<Label>("DayName");
            dayNumber = date.AssertQ<Label>("DayNumber");
            todayTag = date.AssertQ("TodayTag");
            content = root.AssertQ("Content");

            // The placeholder is read as a template first and then cleared, so only real entries
            // appear in the content area.
            var itemAsset = content.AssertQ("CalendarItem").GetTemplate();
            content.Clear();

            dayName.text = GetAbbreviatedDayName(data.Date);
            // Invariant culture keeps the day number in plain digits, such as "7", whatever the
            // app language is.
            dayNumber.text =  data.Date.Day.ToString(CultureInfo.InvariantCulture);
            
            todayTag.SetDisplay(data.IsToday);

            for (var i = 0; i < data.Items.Count; i++)
            {
                // Every entry after the first gets the stacked style, so with three entries,
                // entries 1 and 2 are stacked.
                content.Add(new CalendarItem(itemAsset.CloneTree(), data.Items[i], i > 0).Root);
            }
        }

        private string GetAbbreviatedDayName(DateTime date)
        {
            var culture = GetCurrentCulture();
            // With an English culture, Monday gives "Mon", which becomes "MON".
            return culture.TextInfo.ToUpper(culture.DateTimeFormat.GetAbbreviatedDayName(date.DayOfWeek));
        }

        private CultureInfo GetCurrentCulture()
        {
            var lang = ((I18nManager)I18n.Instance).Lang;

            try
            {
                // The CultureInfo constructor throws for a null or unknown culture name, and the
                // catch below turns that into a warning and the invariant culture.
                return new CultureInfo(lang);
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Failed to get culture info for language {Lang}, using invariant culture", lang);
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
