/*
 * Runs a one-month calendar picker over a prebuilt template: the constructor finds the header
 * labels, buttons and day cells and wires their clicks, and `Show` sets the month, year and
 * optional selected day before the first draw. Month stepping and day clicks change `currentYear`,
 * `currentMonth` and `selectedDay`, then call `PopulateMonth` to redraw the cells. A day click
 * also reports the full date through `DateSelected`, while the Cancel button and navigation cancel
 * events both raise `Cancelled`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Search.EventSearch
{
	public class DatePickerControl : UitkTemplateScript
	{
		private const string SelectedClass = "selected";
		private const string TodayClass = "today";
		
		private readonly Label monthLabel;
		private readonly Label yearLabel;
		/// <summary>
		/// Day cells in query order; the cell at index i stands for day i + 1, so every day of a
		/// 31-day month can only be offered when the template holds 31 cells.
		/// </summary>
		private readonly List<VisualElement> dayElements;
		
		private int currentYear;
		private int currentMonth;
		/// <summary>
		/// Null means no cell is highlighted; month stepping clears it, so the highlight never
		/// carries over into another month.
		/// </summary>
		private int? selectedDay;

		/// <summary>
		/// Focus prefers the highlighted day, then today's cell, then the first cell.
		/// </summary>
		public VisualElement DefaultFocusOnOpen => 
			dayElements.FirstOrDefault(x => x.ClassListContains(SelectedClass))
			?? dayElements.FirstOrDefault(x => x.ClassListContains(TodayClass)) 
			?? dayElements[0];

		public Action<DateTime> DateSelected { get; set; }
		public Action Cancelled { get; set; }

		public DatePickerControl(VisualElement root) : base(root)
		{
			var header = root.AssertQ("Header");
			monthLabel = header.AssertQ<Label>("Month");
			yearLabel = header.AssertQ<Label>("Year");
			
			header.AssertQ<Button>("Previous").Clicked(PreviousMonth);
			header.AssertQ<Button>("Following").Clicked(NextMonth);
			header.AssertQ<Button>("Cancel").Clicked(() => Cancelled?.Invoke());
			
			var datesContainer = root.AssertQ("Dates");
			dayElements = datesContainer.Query(className: "date-selector__day").ToList();
			
			for (var i = 0; i < dayElements.Count; i++)
			{
				// Copied into a local so each closure keeps its own day number.
				var dayNum = i + 1;
				dayElements[i].Clicked(() => OnDayClicked(dayNum));
			}

			root.RegisterCallback<UnityEngine.UIElements.NavigationCancelEvent>(_ => Cancelled?.Invoke());
		}

		public void Show(DateTime? current)
		{
			var date = current ?? DateTime.Today;
			currentYear = date.Year;
			currentMonth = date.Month;
			selectedDay = current?.Day; // null when no value
			PopulateMonth();
		}

		private void OnDayClicked(int dayNum)
		{
			selectedDay = dayNum;
			PopulateMonth();
			DateSelected?.Invoke(new DateTime(currentYear, currentMonth, dayNum));
		}

		private void PreviousMonth()
		{
			currentMonth--;
			// Wraps across the year: month 1 stepped back becomes month 12 of the year before.
			if (currentMonth < 1)
			{
				currentMonth = 12;
				currentYear--;
			}
			selectedDay=null;
			PopulateMonth();
		}

		private void NextMonth()
		{
			currentMonth++;
			if (currentMonth > 12)
			{
				currentMonth = 1;
				currentYear++;
			}
			selectedDay=null;
			PopulateMonth();
		}

		private void PopulateMonth()
		{
			var today = DateTime.Today;
			var daysInMonth = DateTime.DaysInMonth(currentYear, currentMonth);
			
			var monthName = new DateTime(currentYear, currentMonth, 1).ToString("MMMM");
			// Month names come from the current culture and can start in lower case, so only the
			// first character is raised.
			monthLabel.text = char.ToUpper(monthName[0]) + monthName[1..];
			yearLabel.text = currentYear.ToString();

			for (int i = 0; i < dayElements.Count; i++)
			{
				var dayNum = i + 1;
				// In a 30-day month, cell 31 is hidden; in a non-leap February, cells 29 to 31 are
				// hidden.
				var isValidDay = dayNum <= daysInMonth;

				dayElements[i].SetDisplay(isValidDay);
				
				// Hidden cells are skipped, so they keep whatever today or selected classes they
				// last had.
				if (!isValidDay) continue;
				
				var isToday = currentYear == today.Year && currentMonth == today.Month && dayNum == today.Day;
				dayElements[i].EnableInClassList(TodayClass, isToday);

				var isSelected = selectedDay.HasValue && dayNum == selectedDay.Value;
				dayElements[i].EnableInClassList(SelectedClass, isSelected);
			}
		}
	}
}
