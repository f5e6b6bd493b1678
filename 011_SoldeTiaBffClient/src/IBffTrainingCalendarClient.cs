/*
 * Reads the current day's planned calendar entries and a list of upcoming calendar days, with an
 * optional day count.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffTrainingCalendarClient
	{
		Task<UserCalendarPlannedEntriesContractData> GetCurrentDayPlannedEntries(CancellationToken ct = default);
		
		Task<List<UserCalendarDayContractData>> GetUpcomingCalendarEntries(int? days = null, CancellationToken ct = default);
	}
}
