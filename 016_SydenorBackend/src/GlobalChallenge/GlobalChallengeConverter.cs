/*
 * Extension methods that map the BFF contract responses to the backend's own model types. Each
 * ConvertToModel copies scalar fields and converts nested objects and lists through the matching
 * overload, chosen by the contract type. The challenge converter thereby pulls in the stage, user,
 * reward and part converters. Stage states go through ConvertToStageState, which throws on any
 * value it does not list. The leaderboard converters are separate and are used only by
 * GetLeaderboardDataAsync.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.Utils;
using System;
using System.Linq;

namespace Sydenor.Backend.GlobalChallenge
{
    public static class GlobalChallengeConverter
    {
        /// <summary>
        /// Select and ToList build new lists, so the model does not share list instances with the
        /// contract. A null contract collection makes Select throw.
        /// </summary>
        public static GlobalChallengeData ConvertToModel(this GlobalChallengeContractData data)
        {
            return new()
            {
                Id = data.Id,
                Title = data.Title,
                Description = data.Description,
                ImageUrl = data.ImageUrl,
                LogoUrl = data.LogoUrl,
                WebUrl = data.WebUrl,
                StartDate = data.StartDate,
                EndDate = data.EndDate,
                CurrentMeters = data.CurrentMeters,
                MetersPerTierToQualify = data.MetersPerTierToQualify,
                RegisteredUsersCount = data.RegisteredUsersCount,
                GradientStartColor = data.GradientStartColor,
                GradientStopColor = data.GradientStopColor,
                TrophyBadgeUrl = data.TrophyBadgeUrl,
                PromoReward = data.PromoReward.ConvertToModel(),
                VirtualRewards = data.VirtualRewards.ConvertToModel(),
                RealRewards = data.RealRewards.Select(r => r.ConvertToModel()).ToList(),
                Stages = data.Stages.Select(s => s.ConvertToModel()).ToList(),
                UserData = data.UserData.ConvertToModel()
            };
        }

        /// <summary>
        /// The state is mapped through ConvertToStageState. An unlisted state therefore aborts the
        /// whole challenge conversion, and in GetChallengeDataAsync that ends in the general catch
        /// returning null.
        /// </summary>
        public static GlobalChallengeStageData ConvertToModel(this GlobalChallengeStageContractData data)
        {
            return new()
            {
                Id = data.Id,
                BadgeUrl = data.BadgeUrl,
                State = data.State.ConvertToStageState(),
                TargetMeters = data.TargetMeters,
                VirtualRewards = data.VirtualRewards.ConvertToModel(),
                RealRewards = data.RealRewards.Select(r => r.ConvertToModel()).ToList(),
            };
        }

        public static GlobalChallengeUserData ConvertToModel(this GlobalChallengeUserContractData data)
        {
            return new()
            {
                Joined = data.Joined,
                Completed = data.Completed,
                RewardClaimed = data.RewardClaimed,
                Stages = data.Stages.Select(s => s.ConvertToModel()).ToList()
            };
        }

        /// <summary>
        /// The Id copied here is what the controller and the data extensions match against
        /// GlobalChallengeStageData.Id.
        /// </summary>
        public static GlobalChallengeUserStageData ConvertToModel(this GlobalChallengeUserStageContractData data)
        {
            return new GlobalChallengeUserStageData
            {
                Id = data.Id,
                Meters = data.Meters,
                Completed = data.Completed,
                RewardClaimed = data.RewardClaimed,
            };
        }

        public static GlobalChallengeVirtualRewardsData ConvertToModel(this GlobalChallengeVirtualRewardsContractData data)
        {
            return new()
            {
                Coins = data.Coins,
                Experience = data.Experience,
                Parts = data.Parts.Select(p => p.ConvertToModel()).ToList()
            };
        }
        
        /// <summary>
        /// Id is copied even when empty; TryAddPartInfo skips such parts.
        /// </summary>
        public static GlobalChallengeVirtualRewardAvatarPartData ConvertToModel(this GlobalChallengeRewardAvatarPartContractData data)
        {
            return new()
            {
                Id = data.Id,
                ImageUrl = data.ImageUrl,
            };
        }

        public static GlobalChallengeRealRewardsData ConvertToModel(this GlobalChallengeRealRewardsContractData data)
        {
            return new()
            {
                Title = data.Title,
                Description = data.Description,
                ImageUrl = data.ImageUrl,
            };
        }
        
        /// <summary>
        /// Maps the three known contract states one to one. Any other value throws
        /// ArgumentOutOfRangeException carrying the offending state.
        /// </summary>
        public static GlobalChallengeStageState ConvertToStageState(this GlobalChallengeStageStateContractType state)
        {
            return state switch
            {
                GlobalChallengeStageStateContractType.Locked  => GlobalChallengeStageState.Locked,
                GlobalChallengeStageStateContractType.Active  => GlobalChallengeStageState.Active,
                GlobalChallengeStageStateContractType.Completed => GlobalChallengeStageState.Completed,
                _ => throw new ArgumentOutOfRangeException(nameof(state), state, "The contract state does not exist!")
            };
        }

        public static GlobalChallengeLeaderboardData ConvertToModel(this GlobalChallengeLeaderboardContractData data)
        {
            return new GlobalChallengeLeaderboardData
            {
                UserEntry = data.UserEntry?.ConvertToModel(),
                Entries = data.Entries.Select(e => e.ConvertToModel()).ToList()
            };
        }

        public static GlobalChallengeLeaderboardEntryData ConvertToModel(this GlobalChallengeLeaderboardEntryContractData data)
        {
            return new GlobalChallengeLeaderboardEntryData
            {
                FirebaseUid = data.FirebaseUid,
                Position = data.Position,
                UserName = data.UserName,
                AvatarUrl = data.AvatarUrl,
                Gender = data.Gender.ToSydenorGender(),
                AgeGroup = data.AgeGroup,
                CountryCode = data.CountryCode,
                IsFriend = data.IsFriend,
                Team = data.Team,
                Distance = data.Distance
            };
        }
    }
}
