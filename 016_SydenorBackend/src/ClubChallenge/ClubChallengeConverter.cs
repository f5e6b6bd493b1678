/*
 * Turns club challenge contract data from the BFF response model into backend model objects, all
 * through extension methods. The summary and detail conversions both start from PopulateModel,
 * which copies the shared fields. The detail conversion then adds goals, member progress, rewards
 * and pokes. Absent collections and stats become empty values, and missing lock timestamps become
 * DateTime.MinValue; the leaderboard's own club result is the one exception and stays null.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Social.Club.Model;

namespace Sydenor.Backend.ClubChallenge {
	public static class ClubChallengeConverter {
		public static ClubChallengeData ConvertToModel(this ClubChallengeContractData challenge) {
			return challenge.PopulateModel(new ClubChallengeData());
		}

		/// <summary>
		/// The generic parameter lets the detail conversion reuse the common field copy on its own
		/// subtype. The same target instance is returned, so the caller keeps its concrete type.
		/// </summary>
		private static T PopulateModel<T>(this ClubChallengeContractData challenge, T target)
			where T : ClubChallengeData {
			target.Id = challenge.Id;
			target.Name = challenge.Name;
			target.Description = challenge.Description;
			target.LogoImageUrl = challenge.LogoImageUrl;
			target.BackgroundImageUrl = challenge.BackgroundImageUrl;
			target.HeaderBackgroundImageUrl = challenge.BannerBackgroundImageUrl;
			target.AvailableFrom = challenge.AvailableFrom;
			target.AvailableTo = challenge.AvailableTo;
			target.PreparationPhaseAvailableFrom = challenge.PreparationPhaseAvailableFrom;
			target.PreparationPhaseAvailableTo = challenge.PreparationPhaseAvailableTo;
			target.RidingPhaseAvailableFrom = challenge.RidingPhaseAvailableFrom;
			target.RidingPhaseAvailableTo = challenge.RidingPhaseAvailableTo;
			target.State = challenge.State;
			target.Phase = challenge.Phase;
			// Overload resolution picks the private rules converter from the argument's type. That
			// converter reads the three rule limits straight from the object without checking for
			// null.
			target.Rules = ConvertToModel(challenge.Rules);
			target.GoalsCount = challenge.GoalsCount;
			target.IsUserParticipating = challenge.IsUserParticipating;
			target.HasClubEnoughMembers = challenge.HasClubEnoughMembers;
			target.MembersWithLockedItemsCount = challenge.MembersWithLockedItemsCount;
			target.GoalsLockedCount = challenge.GoalsLockedCount;
			target.UserGoalsLockedCount = challenge.UserGoalsLockedCount;
			target.GoalsCompletedCount = challenge.GoalsCompletedCount;
			target.UserGoalsCompletedCount = challenge.UserGoalsCompletedCount;
			target.HasQualifiedForRidingPhase = challenge.HasQualifiedForRidingPhase;
			target.ClubPoints = challenge.ClubPoints;
			target.TotalClubPoints = challenge.TotalClubPoints;

			return target;
		}

		public static IEnumerable<ClubChallengeData> ConvertToModel(
			this IEnumerable<ClubChallengeContractData> challenges) {
			// A null source gives an empty sequence instead of null. Select is deferred, so items
			// are converted on each enumeration, not here.
			return challenges?.Select(challenge => challenge.ConvertToModel())
			       ?? Enumerable.Empty<ClubChallengeData>();
		}

		private static ClubChallengeRulesData ConvertToModel(this ClubChallengeRulesContractData rules) {
			return new ClubChallengeRulesData {
				MinActiveMembersToCompleteChallenge = rules.MinActiveMembersToCompleteChallenge,
				MinCountOfItemsLockedToCompleteChallenge = rules.MinCountOfItemsLockedToCompleteChallenge,
				MaxCountOfItemsLockedByUser = rules.MaxCountOfItemsLockedByUser,
			};
		}

		public static ClubChallengeDetailData ConvertToModel(this ClubChallengeDetailContractData challenge) {
			// PopulateModel fills the shared fields first; the assignments below cover only the
			// detail-specific ones.
			var result = challenge.PopulateModel(new ClubChallengeDetailData());

			result.UserCoins = challenge.UserCoins;
			result.UserPartRewards = new List<RewardAvatarPartData>(
				challenge.UserPartRewards.ConvertAll(r => r.ConvertToModel()));
			// Goals is copied into a List so that ConvertAll can be used, and the result is then
			// stored as an array.
			result.Goals = new List<ClubChallengeItemContractData>(challenge.Goals)
				.ConvertAll(g => g.ConvertToModel())
				.ToArray();
			result.MembersProgress = challenge.MembersProgress.ConvertAll(m => m.ConvertToModel());
			// The same progress entries are converted a second time, so the dictionary holds
			// different instances from MembersProgress. ToDictionary throws if two entries share a
			// FirebaseUid or a key is null.
			result.MembersProgressDictionary = challenge.MembersProgress.ConvertToDictionary();
			result.ProgressStats = challenge.ProgressStats?.ConvertToModel()
			                       ?? new ClubChallengeProgressStatsData();
			// Null pokes and pokes with an empty target are skipped, and the set removes repeats.
			// For example, pokes targeting X, X and an empty target give a one-element set.
			result.PokedFirebaseUids = challenge.Pokes == null
				? new HashSet<string>()
				: new HashSet<string>(challenge.Pokes.Where(poke => !string.IsNullOrEmpty(poke?.TargetFirebaseUid))
					.Select(poke => poke.TargetFirebaseUid));
			result.EarnedClubPoints = challenge.EarnedClubPoints;

			return result;
		}

		private static ClubChallengeProgressStatsData ConvertToModel(
			this ClubChallengeProgressStatsContractData stats) {
			// Extension methods are static calls, so this can run with a null receiver; null stats
			// then yield zeroed default stats.
			if (stats != null) {
				return new ClubChallengeProgressStatsData {
					CompletedDistanceMeters = stats.CompletedDistanceMeters,
					CompletedAscendedMeters = stats.CompletedAscendedMeters,
				};
			}

			return new ClubChallengeProgressStatsData();
		}

		private static ClubChallengeGoalData ConvertToModel(this ClubChallengeItemContractData goal) {
			return new ClubChallengeGoalData {
				GoalId = goal.ItemId,
				GoalType = goal.ItemType,
				Tile = goal.Tile.ToContentData(),
				Experience = goal.Experience,
				Coins = goal.Coins,
				ClubPoints = goal.ClubPoints,
			};
		}

		private static ClubChallengeMemberProgressData ConvertToModel(
			this ClubChallengeMemberProgressContractData memberProgress) {
			return new ClubChallengeMemberProgressData {
				FirebaseUid = memberProgress.FirebaseUid,
				LockingCompleted = memberProgress.LockingCompleted,
				LockingCompletedAt = memberProgress.LockingCompletedAt ?? System.DateTime.MinValue,
				LockedItems = new List<ClubChallengeLockedItemData>(
					memberProgress.LockedItems.Select(i => i.ConvertToModel())),
			};
		}

		private static Dictionary<string, ClubChallengeMemberProgressData>
			ConvertToDictionary(this List<ClubChallengeMemberProgressContractData> membersProgress) {
			// The key comes from the raw contract entry and the value from its converted model.
			return membersProgress.ToDictionary(
				kvp => kvp.FirebaseUid,
				kvp => kvp.ConvertToModel());
		}

		private static ClubChallengeLockedItemData ConvertToModel(this ClubChallengeLockedItemContractData lockedItem) {
			return new ClubChallengeLockedItemData {
				ItemId = lockedItem.ItemId,
				ItemType = lockedItem.ItemType,
				LockedAt = lockedItem.LockedAt ?? System.DateTime.MinValue,
				Completed = lockedItem.Completed,
				CompletionTime = lockedItem.CompletionTime,
			};
		}

		public static ClubChallengeLeaderboardData ConvertToModel(
			this ClubChallengeLeaderboardContractData leaderboard) {
			// ClubResult stays null when absent. Results falls back to an empty list, and null
			// entries are dropped before conversion, so the list holds no nulls.
			return new ClubChallengeLeaderboardData {
				ClubResult = leaderboard.ClubResult?.ConvertToModel(),
				Results = leaderboard.Results?
					.Where(r => r != null)
					.Select(r => r.ConvertToModel())
					.ToList() ?? new List<ClubChallengeLeaderboardItemData>(),
				Total = leaderboard.Total,
			};
		}

		private static ClubChallengeLeaderboardItemData ConvertToModel(
			this ClubChallengeLeaderboardItemContractData item) {
			return new ClubChallengeLeaderboardItemData {
				ClubId = item.ClubId,
				Club = item.Club == null ? null : new ClubData(item.Club),
				CompletedAt = item.CompletedAt,
				CompletedCount = item.CompletedCount,
				Position = item.Position,
				TimeSecondsSum = item.TimeSecondsSum,
			};
		}

		private static RewardAvatarPartData ConvertToModel(this RewardAvatarPartContractData reward) {
			return new RewardAvatarPartData {
				Id = reward.Id,
				Title = reward.Title,
				Description = reward.Description,
				ImageUrl = reward.ImageUrl,
			};
		}
	}
}
