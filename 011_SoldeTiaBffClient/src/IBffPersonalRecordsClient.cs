/*
 * Fetches personal records as a list, wrapped together with HTTP response metadata; the token can
 * cancel the call.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client
{
	public interface IBffPersonalRecordsClient
	{
		Task<ContractWithHttpMetadataWrapper<List<PersonalRecordContractData>>> GetPersonalRecords(
			CancellationToken ct = default);
	}
}
