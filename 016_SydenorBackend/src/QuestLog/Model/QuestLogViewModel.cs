/*
 * A view model for the quest log tile, carrying the quest list plus a main reward item and whether
 * it is unlocked and claimable. One constructor converts raw quest contracts and supplies no
 * reward, an empty main reward quest id, and no unlock or claim. The other takes ready QuestData
 * and reward state. Analytics data is keyed by the address when one is given, and otherwise by a
 * fixed quest-log tile id.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using JetBrains.Annotations;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Goal.Model;

namespace Sydenor.Backend.QuestLog.Model
{
    public class QuestLogViewModel : GoalsViewModel<QuestData, (AvatarPartItem rewardItem, bool rewardUnlocked)>
    {
        private const string DefaultQuestLogTileId = "tile";

        public override ITileAnalyticsData Analytics { get; }

        [CanBeNull]
        public string MainRewardQuestId { get; }

        public QuestLogViewModel(List<QuestContractData> quests, IAddressable address = null) : this(
            ConvertContractsToQuestDataList(quests), string.Empty, null, false, false, address)
        {
        }

        public QuestLogViewModel(List<QuestData> quests, string mainRewardQuestId, AvatarPartItem reward = null,
            bool rewardUnlocked = false, bool rewardClaimable = false, IAddressable address = null) : base(quests,
            (reward, rewardUnlocked), rewardClaimable, null)
        {
            // Without an address, every such tile reports the same fixed id.
            Analytics = address == null
                ? new TileAnalyticsData("quest-log", DefaultQuestLogTileId)
                : new AddressableTileAnalyticsData(address);
            MainRewardQuestId = mainRewardQuestId;
        }

        private static List<QuestData> ConvertContractsToQuestDataList(List<QuestContractData> quests)
        {
            // Null or empty input gives an empty list, not null.
            if (quests == null || quests.Count == 0)
            {
                return new List<QuestData>();
            }

            // Description is left empty here, while QuestLogManager.GetQuests copies it. The Goals
            // list is shared with the contract, not copied.
            return quests.Select(q => new QuestData
            {
                Id = q.Id,
                Title = q.Title,
                Description = string.Empty,
                IsClaimable = q.IsClaimable,
                Experience = q.Experience,
                Coins = q.Coins,
                BadgeToReward = q.BadgeToReward,
                Goals = q.Goals,
                StartedAt = q.StartedAt,
                UnlockedAt = q.UnlockedAt
            }).ToList();
        }
    }
}
