/*
 * Turns loaded challenge data into a queue of reward popups and decides whether the "previous
 * stage" popup should be shown. The constructor subscribes to the manager's OnDataLoaded event.
 * Each load replaces currentData. The first load for a joined user also queues rewards: stage
 * rewards first, then the final reward, and a claim request is sent if anything was queued. The UI
 * takes rewards one at a time through GetNextRewardData. TryAddNewStagePopupAsync reads the cached
 * data, fetching it if needed, and stores the previous stage id in remote settings once the popup
 * is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using SoldeTia.Bff.Model.Response;
using NLog;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.GlobalChallenge
{
    public class GlobalChallengeController
    {
        public bool WaitForDataInit => true;
        public string BackgroundImageUrl { get; private set; }
        public string LogoUrl { get; set; }
        public double MetersPerTierToQualify { get; private set; }
        /// <summary>
        /// Set by TryAddNewStagePopupAsync to the active stage's index minus one; for example, an
        /// active stage at index 2 gives 1.
        /// </summary>
        public int PreviousStageIndex { get; private set; }
        public string PreviousStageBadge { get; set; } = null;
        
        private readonly GlobalChallengeManager challengeManager;
        private readonly IAvatarPartsManager avatarPartsManager;
        private readonly IUserSettingsManager settingsManager;
        /// <summary>
        /// Filled only by TryEnqueueWindowsAsync and drained only by GetNextRewardData, so popups
        /// come out in the order they were built.
        /// </summary>
        private readonly Queue<GlobalChallengeRewardViewModel> rewards = new();
        private GlobalChallengeData currentData;
        /// <summary>
        /// Cleared on the first load for a joined user, so this instance queues rewards at most
        /// once; later loads only refresh currentData.
        /// </summary>
        private bool canEnqueueRewards = true;

        public GlobalChallengeController(GlobalChallengeManager challengeManager,
            IAvatarPartsManager avatarPartsManager, IUserSettingsManager settingsManager)
        {
            this.challengeManager = challengeManager ?? throw new ArgumentNullException(nameof(challengeManager));
            this.avatarPartsManager = avatarPartsManager ?? throw new ArgumentNullException(nameof(avatarPartsManager));
            this.settingsManager = settingsManager ?? throw new ArgumentNullException(nameof(settingsManager));

            // The task is started with AsyncCall and not awaited, so the manager's Invoke returns
            // before rewards are queued.
            this.challengeManager.OnDataLoaded += data =>
                TryEnqueueWindowsAsync(data).AsyncCall();
        }

        private async Task TryEnqueueWindowsAsync(GlobalChallengeData data)
        {
            // Stored before the checks, so every load, even one for a user who has not joined,
            // replaces what TryAddNewStagePopupAsync reads.
            currentData = data;
            if (data == null) return;

            if (!data.UserData.Joined) return;
            if (!canEnqueueRewards) return;

            // Cleared before the awaits below, so a second load arriving while parts are being
            // fetched returns at the check above instead of queueing duplicates.
            canEnqueueRewards = false;
            BackgroundImageUrl = data.ImageUrl;
            LogoUrl = data.LogoUrl;

            await TryEnqueueStageRewardsAsync(data);
            await TryEnqueueFinalRewardAsync(data);

            // The claim is sent only when at least one popup was queued, and it is not awaited.
            // The queued popups stay available whatever the claim's outcome.
            if (0 < rewards.Count) challengeManager.ClaimRewardsAsync().AsyncCall();
        }
        
        public async Task<bool> TryAddNewStagePopupAsync()
        {
            // Fetches only when nothing is cached. A successful fetch also raises OnDataLoaded,
            // which writes currentData again through the handler.
            if (currentData == null)
                currentData = await challengeManager.GetChallengeDataAsync();
            
            if (currentData == null) return false;
            if (!currentData.UserData.Joined) return false;
            
            var currentStageIndex = currentData.GetCurrentStageIndex();
            // The index is -1 when no stage is active and 0 when the first stage is active;
            // neither case has a previous stage.
            if (currentStageIndex <= 0) return false;
            
            PreviousStageIndex = currentStageIndex - 1;
            PreviousStageBadge = currentData.Stages[PreviousStageIndex].BadgeUrl;
            MetersPerTierToQualify = currentData.MetersPerTierToQualify;

            var previousStageId = currentData.Stages[PreviousStageIndex].Id;
            var currentSettingsStageId = settingsManager.GetRemoteSettings().GlobalChallengePreviousStagePopupId;
            // Compares against the id saved below, so the popup is offered at most once per
            // previous stage.
            var hasAlreadySeenStagePopup = previousStageId.Equals(currentSettingsStageId);

            // Example: the user has 0 meters on the active stage, has no completed entry for the
            // stage before it, and the saved id differs. The result is true and the id is saved.
            var needsToView = currentData.GetCurrentStageContributedMeters() <= 0
                         && !currentData.HasUserCompletedPreviousStage()
                         && !hasAlreadySeenStagePopup;
            
            if (needsToView)
            {
                settingsManager.SaveRemoteSettings(s => s.GlobalChallengePreviousStagePopupId = previousStageId);
            }

            return needsToView;
        }
        
        public GlobalChallengeRewardViewModel GetNextRewardData()
        {
            // Returns null on an empty queue instead of letting Dequeue throw.
            return rewards.Count == 0 ? null : rewards.Dequeue();
        }
        
        private async Task TryEnqueueStageRewardsAsync(GlobalChallengeData data)
        {
            foreach (var userStageData in data.UserData.Stages)
            {
                // Only stages the user completed and has not yet claimed produce a popup.
                if (!userStageData.Completed || userStageData.RewardClaimed) continue;

                var stageData = data.Stages.FirstOrDefault(s => s.Id.Equals(userStageData.Id));
                // The property pattern also rejects null, so a user stage id with no matching
                // challenge stage is skipped.
                if (stageData is not {State: GlobalChallengeStageState.Completed}) continue;

                // Converts the zero-based list position into a one-based title number; for
                // example, the third stage gets 3.
                var stageOrderNumber = data.Stages.IndexOf(stageData) + 1;

                var reward = new GlobalChallengeRewardViewModel
                {
                    LogoUrl = data.LogoUrl,
                    Coins = stageData.VirtualRewards.Coins,
                    Experience = stageData.VirtualRewards.Experience,
                    Title = I18n.Get("GlobalChallengeRewardPopupTitleStage", (long)stageOrderNumber),
                    Message = I18n.Get("GlobalChallengeRewardPopupMessage"),
                    BadgeUrl = stageData.BadgeUrl
                };

                await TryAddPartInfo(reward, stageData.VirtualRewards.Parts);

                rewards.Enqueue(reward);
            }
        }

        private async Task TryEnqueueFinalRewardAsync(GlobalChallengeData data)
        {
            // Requires every stage to be Completed. With an empty stage list Any is false, so this
            // check passes.
            if (data.Stages.Any(s => s.State != GlobalChallengeStageState.Completed)) return;
            if (!data.UserData.Completed || data.UserData.RewardClaimed) return;

            var reward = new GlobalChallengeRewardViewModel
            {
                LogoUrl = data.LogoUrl,
                Coins = data.VirtualRewards.Coins,
                Experience = data.VirtualRewards.Experience,
                Title = I18n.Get("GlobalChallengeRewardPopupTitleFinal"),
                Message = I18n.Get("GlobalChallengeRewardPopupMessage"),
                BadgeUrl = data.TrophyBadgeUrl
            };

            await TryAddPartInfo(reward, data.VirtualRewards.Parts);

            rewards.Enqueue(reward);
        }

        private async Task TryAddPartInfo(GlobalChallengeRewardViewModel reward, List<GlobalChallengeVirtualRewardAvatarPartData> parts)
        {
            foreach (var part in parts)
            {
                if (string.IsNullOrEmpty(part.Id)) continue;
                
                var partDetail = await avatarPartsManager.GetPartAsync(part.Id);
                // A part whose details come back null ends the loop, so parts listed after it are
                // not added to this reward.
                if (partDetail == null) return;

                reward.Parts.Add(new GlobalChallengeRewardPartViewModel
                {
                    PartCategory = partDetail.Category,
                    PartIconUrl = part.ImageUrl,
                    PartTitle = partDetail.Title,
                });
            }
        }
    }
}
