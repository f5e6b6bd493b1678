/*
 * Shows one button summarising the event filter's date range. Only event filter state is accepted.
 * When the state does not affect the date, the button is hidden and deselected; otherwise it is
 * shown, selected and labelled from the optional start and end. Dates use the current culture's
 * short date format, with the short time added unless the time is midnight.
 */
using System;
using Sydenor.Backend.Event.Search.Model;
using Sydenor.Backend.Search;
using Sydenor.Backend.Translation;

namespace Sydenor.UI.UIToolkit.Search.Filters
{
    public class DateTimeSearchFilterGroup : SearchFilterGroup
    {
        private readonly SearchFilterButton buttonDateTime;

        public DateTimeSearchFilterGroup() : base()
        {
            Slug = "virtual-tag-date-time-range";
            // The button starts with an empty label, so it shows nothing meaningful until
            // UpdateButtons runs with a date-affecting state.
            buttonDateTime = AddButton("virtual-tag-date-time-range", string.Empty, "virtual-tag-date-time-range");
            PossibleButtons = new() { buttonDateTime };
        }

        public override void UpdateButtons(ISearchFilterData filterState, bool showOnlyCheckedTags)
        {
            EventFilterData eventFilterState;
            if (filterState is EventFilterData)
            {
                eventFilterState = (EventFilterData)filterState;
            }
            else
            {
                throw new ArgumentException("Event specific filter group must be set by EventFilterData");
            }

            UpdateButtons(eventFilterState);
        }

        private void UpdateButtons(EventFilterData filterState)
        {
            if (filterState.AffectsDate == false)
            {
                buttonDateTime.SetDisplay(false);
                buttonDateTime.Selected = false;
                return;
            }

            buttonDateTime.SetDisplay(true);
            buttonDateTime.Selected = true;
            buttonDateTime.Text = CreateText(filterState.DateFrom, filterState.DateTo);
        }

        /// <summary>
        /// Both bounds give "from - to", and a single bound is wrapped in the translated later-than
        /// or earlier-than text. No bounds give an empty string.
        /// </summary>
        private string CreateText(DateTime? dateFrom, DateTime? dateTo)
        {
            var result = "";
            
            if (dateFrom.HasValue && dateTo.HasValue)
            {
                result = FormatDateTime(dateFrom.Value) + " - " + FormatDateTime(dateTo.Value);
            }
            
            else if (dateFrom.HasValue)
            {
                result = I18n.Get("EventFilterLaterThan", FormatDateTime(dateFrom.Value) ?? "");
            }
            
            else if (dateTo.HasValue)
            {
                result = I18n.Get("EventFilterEarlierThan", FormatDateTime(dateTo.Value) ?? "");
            }

            return result;
        }

        /// <summary>
        /// Only hour and minute are checked, so 00:00:30 still counts as midnight and shows only
        /// the date.
        /// </summary>
        private static string FormatDateTime(DateTime dt)
        {
            // If there is no time component (midnight), show only the date
            if (dt.Hour == 0 && dt.Minute == 0)
            {
                return dt.ToString("d"); // e.g. "03/07/2026"
            }

            // Otherwise show both date and time
            return $"{dt:d} {dt:t}"; // e.g. "03/07/2026 09:30 AM"
        }
    }
}
