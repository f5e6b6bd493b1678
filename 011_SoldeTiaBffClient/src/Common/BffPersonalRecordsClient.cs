/*
 * Fetches personal records from the BFF host with a single GET on the personal-records path, built
 * and run on the injected IClient. Unlike the plain list calls in the other clients, it uses
 * ExecuteWithMetadataAsync. As a result it returns the list wrapped with HTTP metadata in
 * ContractWithHttpMetadataWrapper rather than the bare list.
 */
using SoldeTia.Bff.Model.Response;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffPersonalRecordsClient: IBffPersonalRecordsClient
    {
        private const string PersonalRecordsEndpoint = "personal-records";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffPersonalRecordsClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<ContractWithHttpMetadataWrapper<List<PersonalRecordContractData>>> GetPersonalRecords(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, PersonalRecordsEndpoint, ct);
            return await client.ExecuteWithMetadataAsync<List<PersonalRecordContractData>>(operation);
        }
    }
}
