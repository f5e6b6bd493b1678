/*
 * Lists quests and claims one by id against the BFF host, each method building an operation on the
 * injected IClient and running it on that same client.
 */
using SoldeTia.Bff.Model.Response;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffQuestsClient : IBffQuestsClient
    {
        private const string QuestsList = "quests";
        /// <summary>
        /// Composite format whose {0} takes the quest id, e.g. id q7 yields quests/q7/claim.
        /// </summary>
        private const string ClaimQuest = "quests/{0}/claim";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffQuestsClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<List<QuestContractData>> GetQuestsAsync(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(options.BffUrlHost, QuestsList, ct);

            return await client.ExecuteAsync<List<QuestContractData>>(operation);
        }

        /// <summary>
        /// The claim is a POST with no body. questId is inserted into the path by string.Format
        /// exactly as given, and nothing comes back. ConfigureAwait(false) lets the method finish
        /// without resuming on the caller's synchronization context.
        /// </summary>
        public async Task ClaimTheQuestAsync(string questId, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(ClaimQuest, questId), ct);
            await client.ExecuteAsync(operation).ConfigureAwait(false);
        }
    }
}
