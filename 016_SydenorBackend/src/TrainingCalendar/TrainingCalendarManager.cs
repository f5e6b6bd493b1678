/*
 * Loads training calendar data through the BFF client and wraps it in view models.
 * GetPlannedEntries catches every failure, including one thrown while building the view model,
 * logs it, and returns an empty model. GetUpcomingDays does not catch client errors, but each
 * CalendarDayData copes with bad entries itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using NLog;
using PeldaRia.Logging;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.TrainingCalendar.Model;

namespace Sydenor.Backend.TrainingCalendar
{
    public class TrainingCalendarManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly IBffTrainingCalendarClient trainingCalendarClient;

        public TrainingCalendarManager(IBffTrainingCalendarClient trainingCalendarClient)
        {
            this.trainingCalendarClient = trainingCalendarClient;
        }

        public async Task<TrainingCalendarPlannedEntriesViewModel> GetPlannedEntries()
        {
            try
            {
                var response = await trainingCalendarClient.GetCurrentDayPlannedEntries();
                return new TrainingCalendarPlannedEntriesViewModel(response.PlannedEntries);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Error fetching planned entries from Training Calendar: {Message}", ex.Message);
                // Callers therefore always receive a model, possibly with no entries, and never
                // see the exception.
                return new TrainingCalendarPlannedEntriesViewModel(new List<ContentContractData>());
            }
        }

        public async Task<List<CalendarDayData>> GetUpcomingDays()
        {
            // No catch here: a failed request reaches the caller.
            var apiResponse = await trainingCalendarClient.GetUpcomingCalendarEntries();
            
            // Days keep the response order, and each date is cut to midnight inside
            // CalendarDayData.
            return apiResponse.Select(day => new CalendarDayData(day.Date, day.PlannedEntries))
                                          .ToList();
        }
    }
}
