/*
 * Turns one calendar day's content contracts into a date plus a list of tiles. The constructor
 * cuts the date down to midnight and converts each contract, keeping only route, workout and event
 * tiles. Entries that fail to convert or have another type are logged and dropped, so one bad
 * entry never loses the whole day.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Content;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.TrainingCalendar.Model
{
    public class CalendarDayData
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public DateTime Date { get; }
        public List<BaseTileViewModel> Items { get; }
        /// <summary>
        /// Date has no time part, so this compares calendar days only; it reads the clock on every
        /// access and turns false after midnight.
        /// </summary>
        public bool IsToday => Date == DateTime.Now.Date;

        public CalendarDayData(DateTime date, List<ContentContractData> contentData)
        {
            Date = date.Date;
            Items = ToTiles(contentData);
        }

        private static List<BaseTileViewModel> ToTiles(List<ContentContractData> contentData)
        {
            var tiles = new List<BaseTileViewModel>();
            // A null list gives an empty day instead of an exception.
            if (contentData == null)
                return tiles;

            foreach (var content in contentData)
            {
                // Null entries and entries without Data are skipped without a log line.
                if (content?.Data == null)
                    continue;

                try
                {
                    var contentData2 = content.ToContentData();
                    // Any other converted type, tile or not, goes to the warning branch.
                    if (contentData2 is Route.Model.RouteTileViewModel || contentData2 is Workout.Model.WorkoutTileViewModel || contentData2 is Event.Model.EventTileViewModel)
                    {
                        tiles.Add(contentData2 as BaseTileViewModel);
                    }
                    else
                    {
                        Log.Warn("Skipping calendar content of unsupported entity [EntityType: {EntityType}]", content.EntityType);
                    }
                }
                catch (Exception ex)
                {
                    // The catch is per item, so the loop goes on with the next entry.
                    Log.Warn(ex, "Failed to convert calendar content [EntityType: {EntityType}]", content.EntityType);
                }
            }

            return tiles;
        }
    }
}
