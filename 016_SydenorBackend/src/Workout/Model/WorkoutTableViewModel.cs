/*
 * Carries a workout table's summary numbers, taken from contract data: average watts, minimum and
 * maximum FTP, intensity factor and TSS. A null contract throws ArgumentNullException before any
 * value is set.
 */
using System;
using SoldeTia.Bff.Model.Content.Response.Workout;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ContentProvider.Model;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutTableViewModel : IContentData
    {
        public double AverageWatts { get; }
        public double MinFtp { get; }
        public double MaxFtp { get; }
        public double IntensityFactor { get; }
        public int Tss { get; }

        public WorkoutTableViewModel(WorkoutTableViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            AverageWatts = data.AverageWatts;
            MinFtp = data.MinFtp;
            MaxFtp = data.MaxFtp;
            IntensityFactor = data.IntensityFactor;
            // Tss is the only integer value; the others are doubles, copied as given.
            Tss = data.Tss;
        }
    }
}
