/*
 * Converts planned-entry contracts into tiles, keeping only results that are BaseTileViewModel
 * instances and quietly dropping the rest.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Content;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.TrainingCalendar.Model
{
    public class TrainingCalendarPlannedEntriesViewModel
    {
        public List<BaseTileViewModel> PlannedEntries { get; }

        public TrainingCalendarPlannedEntriesViewModel(List<ContentContractData> contentData)
        {
            // contentData must not be null, because Select throws on a null source; an exception
            // from any conversion leaves the constructor.
            PlannedEntries = contentData
                .Select(con => con.ToContentData())
                .OfType<BaseTileViewModel>()
                .ToList() ?? new List<BaseTileViewModel>();
        }
    }
}
