/*
 * Fetches achievement data from the BFF with two parameterless GET calls. Each builds a GET
 * operation for a fixed path under options.BffUrlHost with the caller's token, then has the shared
 * IClient execute it and deserialize the response into the named contract type.
 */
using SoldeTia.Bff.Model.Response;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffAchievementClient : IBffAchievementClient
    {
        /// <summary>
        /// The constructor is internal, so outside this assembly instances come from
        /// BffClientFactory, which checks the executor, options and host first.
        /// </summary>
        internal BffAchievementClient(IClient client, BffClientOptions options)
        {
            this.client = client;
            this.options = options;
        }

        public async Task<AchievementContractData[]> GetUserAchievementsAsync(CancellationToken ct = default)
        {
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, GetUserAchievements, ct);
            return await client.ExecuteAsync<AchievementContractData[]>(op);
        }

        public async Task<AchievementCountryProgressContractData> GetUserAchievementsCountryProgressAsync(
            CancellationToken ct = default)
        {
            IBffOperation op = client.CreateGetOperation(options.BffUrlHost, GetUserAchievementsCountryProgress, ct);
            return await client.ExecuteAsync<AchievementCountryProgressContractData>(op);
        }

        private readonly IClient client;
        private readonly BffClientOptions options;

        private const string GetUserAchievements = "achievements";
        private const string GetUserAchievementsCountryProgress = "achievements/country-progress";
    }
}
