using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Training.Riders;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sydenor.Backend.PersonalRecords
{
    public interface IPersonalRecordsManager
    {
        /// <summary>
        ///     Calculates and retrieves all personal records that the user has achieved.
        /// </summary>
        /// <remarks>
        ///     This method returns the current personal best for each record type.
        ///     <para>A user may receive fewer or more records from this call than they earned in any single activity.</para>
        ///     <para>Use <see cref="AnalyzeActivityForRecords" /> to determine if a specific activity set a new personal best.</para>
        /// </remarks>
        Task<List<PersonalRecordItem>> GetPersonalRecordsAsync();

        /// <summary>
        /// Checks one activity against the rider's records and returns only the records that
        /// activity set.
        /// </summary>
        List<PersonalRecordItem> AnalyzeActivityForRecords(ITrainingActivity data, IRealRider realRider);
    }
}
