/*
 * Loads quests from the backend client, separates the ordinary quests from the quest that carries
 * a reward item, and claims quests. GetQuests calls the client on every call. Reward lookups use a
 * cached list that a non-empty load fills and that ClaimQuest clears, so the next reward lookup
 * reloads. The reward quest is the first quest with a reward item id, and its item is resolved
 * through the avatar manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using NLog;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.QuestLog.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.QuestLog
{
    public class QuestLogManager : EventAggregatorSubscriber
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffQuestsClient questsClient;
        private readonly IUserAvatarManager userAvatarManager;

        /// <summary>
        /// Null means nothing is cached. Only a load that returned quests sets it, so an empty or
        /// failed load is retried on the next reward lookup.
        /// </summary>
        private List<QuestContractData> cachedQuests;

        public QuestLogManager(IBffQuestsClient questsClient, IUserAvatarManager userAvatarManager) : base(null, true)
        {
            this.questsClient = questsClient ?? throw new ArgumentNullException(nameof(questsClient));
            this.userAvatarManager = userAvatarManager ?? throw new ArgumentNullException(nameof(userAvatarManager));
        }

        public async Task<List<QuestData>> GetQuests(CancellationToken ct = default)
        {
            // A failed load yields null rather than an empty list. Quests with a reward item are
            // left out here, and GetQuestLogReward serves them instead.
            return (await GetQuestsFromApi(ct))?.Where(q => string.IsNullOrEmpty(q.RewardItemId))
                .Select(q => new QuestData
                {
                    Id = q.Id,
                    Title = q.Title,
                    Description = q.Description,
                    IsClaimable = q.IsClaimable,
                    Experience = q.Experience,
                    Coins = q.Coins,
                    BadgeToReward = q.BadgeToReward,
                    Goals = q.Goals,
                    StartedAt = q.StartedAt,
                    UnlockedAt = q.UnlockedAt
                })
                .ToList();
        }

        public async Task<(Avatar.Model.AvatarPartItem reward, bool rewardUnlocked, bool rewardClaimable)>
            GetQuestLogReward(CancellationToken ct = default)
        {
            var rewardQuest = await GetRewardQuest(ct);
            if (rewardQuest == null)
            {
                return (null, false, false);
            }

            var rewardItem = await userAvatarManager.GetAvatarPartItemById(rewardQuest.RewardItemId);

            // Unlocked follows the same rule as QuestData.IsComplete: any unlock time after
            // DateTime.MinValue.
            return (rewardItem, rewardQuest.UnlockedAt > DateTime.MinValue, rewardQuest.IsClaimable);
        }

        public async Task<string> GetMainRewardQuestId(CancellationToken ct)
        {
            var rewardQuest = await GetRewardQuest(ct);

            return rewardQuest?.Id;
        }

        public async Task ClaimQuest(string questId, CancellationToken ct = default)
        {
            await questsClient.ClaimTheQuestAsync(questId, ct);
            // Cleared only after the claim call completes. If the call throws, the cache keeps its
            // old contents.
            cachedQuests = null;
        }

        private async Task<QuestContractData> GetRewardQuest(CancellationToken ct = default)
        {
            var quests = await GetQuestsInternal(ct);

            // Null when loading failed or when no quest has a reward item id.
            return quests?.FirstOrDefault(q => !string.IsNullOrEmpty(q.RewardItemId));
        }

        private async Task<List<QuestContractData>> GetQuestsFromApi(CancellationToken ct = default)
        {
            try
            {
                var quests = await questsClient.GetQuestsAsync(ct);

                // A null or empty response returns a new empty list without caching it.
                if (quests.IsNullOrEmpty())
                {
                    return new List<QuestContractData>();
                }

                cachedQuests = quests;

                return cachedQuests;
            }
            catch (Exception ex)
            {
                // Any failure, including cancellation, is logged and returned as null.
                Log.Warn(ex, "Unable to load questlog list data: {Cause}", ex.Message);

                return null;
            }
        }

        private async Task<List<QuestContractData>> GetQuestsInternal(CancellationToken ct = default)
        {
            // Falls back to the client only when nothing is cached.
            var quests = cachedQuests;
            if (quests == null)
            {
                quests = await GetQuestsFromApi(ct);
            }

            return quests;
        }
    }
}
