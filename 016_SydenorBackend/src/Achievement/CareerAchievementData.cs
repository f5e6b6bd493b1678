/*
 * Holds one career achievement as read from JSON and supplies the helpers around it: copying,
 * completion and unlock checks, reward lookups, progress arithmetic and display strings. A set
 * UnlockedAt makes IsCompleted return true at once. Without it, IsCompleted adds in-app increments
 * to stored progress goal by goal, but only when increments are passed. IsUnlocked and
 * IsInProgress call it without increments, so for them only UnlockedAt counts. Goal Ids are
 * strings that ToAchievementGoalName turns into the enum used as the increments key, and
 * ConvertToString maps back. The DeepCopy overloads chain from achievement to badge, template and
 * goals, so the copy gets its own objects.
 */
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Storage;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using PeldaRia.Utils.Units;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Achievement
{
	[Serializable]
	public class CareerAchievementData : BaseData
	{
		[JsonPropertyName("id")]
		public string Id;

		/// <summary>
		/// JSON key successorOf: the Id of the achievement that must be completed first, as read by
		/// IsUnlocked. Null or empty means there is no predecessor.
		/// </summary>
		[JsonPropertyName("successorOf")]
		public string PreviousAchievementId;

		[JsonPropertyName("title")]
		public string Title;

		[JsonPropertyName("description")]
		public string Description;

		[JsonPropertyName("notificationOnly")]
		public bool NotificationOnly;

		[JsonPropertyName("outdoor")]
		public bool IsOutdoor;

		[JsonPropertyName("badgeToReward")]
		public CareerBadgeData Badge;

		/// <summary>
		/// JSON key partId, looked up through GetRewardItem. Null or empty means there is no item
		/// reward.
		/// </summary>
		[JsonPropertyName("partId")]
		public string RewardItemId;

		/// <summary>
		/// Looked up through GetRewardPreset. Null or empty means there is no preset reward.
		/// </summary>
		[JsonPropertyName("presetId")]
		public string RewardPresetId;

		[JsonPropertyName("experience")]
		public int ExperienceReward;

		[JsonPropertyName("coins")]
		public int CoinsReward;

		[JsonPropertyName("points")]
		public int AchievementPoints;

		/// <summary>
		/// DateTime.MinValue, the type's default, is what IsStarted reads as not started.
		/// </summary>
		[JsonPropertyName("startedAt")]
		[JsonConverter(typeof(NullSkipConverter<DateTime>))]
		public DateTime StartedAt;

		/// <summary>
		/// Any value other than DateTime.MinValue makes IsCompleted return true whatever the goals
		/// say.
		/// </summary>
		[JsonPropertyName("unlockedAt")]
		[JsonConverter(typeof(NullSkipConverter<DateTime>))]
		public DateTime UnlockedAt;

		/// <summary>
		/// Target value per goal, matched to GoalsProgress entries by Id in IsCompleted. Both lists
		/// are summed as wholes in GetProgress and GetCurrent.
		/// </summary>
		[JsonPropertyName("goalsToAchieve")]
		public List<CareerAchievementGoalData> GoalsDefinitions;

		[JsonPropertyName("goalsProgress")]
		public List<CareerAchievementGoalData> GoalsProgress;

		public SoldeTia.Bff.Model.Response.AchievementType Type { get; set;}
	}

	public static class CareerAchievementDataExtension
	{
		public static CareerAchievementData DeepCopy(this CareerAchievementData source)
		{
			if (source == null)
			{
				return null;
			}

			// Null goal lists stay null. A null badge is passed through because the badge DeepCopy
			// checks for null itself.
			return new CareerAchievementData
			{
				FirebaseUid = source.FirebaseUid,
				Type = source.Type,
				Id = source.Id,
				PreviousAchievementId = source.PreviousAchievementId,
				Title = source.Title,
				NotificationOnly = source.NotificationOnly,
				IsOutdoor = source.IsOutdoor,
				Badge = source.Badge.DeepCopy(),
				RewardItemId = source.RewardItemId,
				RewardPresetId = source.RewardPresetId,
				ExperienceReward = source.ExperienceReward,
				CoinsReward = source.CoinsReward,
				AchievementPoints = source.AchievementPoints,
				StartedAt = source.StartedAt,
				UnlockedAt = source.UnlockedAt,
				GoalsDefinitions = source.GoalsDefinitions?.Select(g => g.DeepCopy()).ToList(),
				GoalsProgress = source.GoalsProgress?.Select(g => g.DeepCopy()).ToList(),
				Description = source.Description
			};
		}

		public static CareerAchievementGoalData DeepCopy(this CareerAchievementGoalData source)
		{
			if (source == null)
			{
				return null;
			}

			return new CareerAchievementGoalData
			{
				Id = source.Id,
				Value = source.Value
			};
		}

		private static TemplateBadgeData DeepCopy(this TemplateBadgeData source)
		{
			if (source == null)
			{
				return null;
			}

			return new TemplateBadgeData
			{
				HighResolutionUrl = source.HighResolutionUrl,
				LowResolutionUrl = source.LowResolutionUrl,
				TextColor = source.TextColor
			};
		}
		public static CareerBadgeData DeepCopy(this CareerBadgeData source)
		{
			if (source == null) return null;

			return new CareerBadgeData
			{
				Id = source.Id,
				Title = source.Title,
				Url = source.Url,
				Template = source.Template.DeepCopy(),
				LockedUrl = source.LockedUrl,
			};
		}

		/// <summary>
		/// Returns true if UnlockedAt is set. Otherwise it returns false unless increments are
		/// given and every defined goal, counting stored progress plus its increment, reaches its
		/// target.
		/// </summary>
		public static bool IsCompleted(this CareerAchievementData thiz, Dictionary<CareerInAppUpdateableAchievementsGoals, CareerAchievementGoalData> increments = null)
		{
			if (thiz.UnlockedAt != DateTime.MinValue)
			{
				return true;
			}

			if (increments == null)
			{
				return false;
			}

			var completedGoalsCounter = 0;
			// Each definition is compared with every progress entry that has the same Id.
			foreach (var goalDefinition in thiz.GoalsDefinitions)
			{
				foreach (var goalProgress in thiz.GoalsProgress)
				{
					if (goalProgress.Id.Equals(goalDefinition.Id))
					{
						// Increments are keyed by the enum, so the string Id is mapped first. An
						// Id outside the four known names maps to Unknown. Example: target 10000,
						// stored 7000, increment 3500 gives 10500, which is enough.
						var incrementProgress = increments.TryGetValue(goalDefinition.Id.ToAchievementGoalName(), out var incr)
							? incr.Value : 0;
						if (goalProgress.Value + incrementProgress < goalDefinition.Value)
						{
							// Early return if progress is not enough
							return false;
						}
						completedGoalsCounter++;
					}
				}
			}
			// Equal only when the matches add up to the number of definitions. A definition with
			// no progress entry, or two progress entries sharing one Id, throws the count off and
			// gives false.
			return completedGoalsCounter == thiz.GoalsDefinitions.Count;
		}

		/// <summary>
		/// Unlocked if the achievement has no predecessor, is itself completed, or its predecessor
		/// is missing from allAchievements or completed.
		/// </summary>
		public static bool IsUnlocked(this CareerAchievementData achievement, List<CareerAchievementData> allAchievements)
		{
			if (string.IsNullOrEmpty(achievement.PreviousAchievementId))
				return true;

			// Called without increments, so only a set UnlockedAt counts here.
			var isCompleted = achievement.IsCompleted();

			if (isCompleted)
				return true;

			// A predecessor Id that matches nothing in the list does not lock this achievement.
			var previous = allAchievements.FirstOrDefault(a => a.Id == achievement.PreviousAchievementId);
			if (previous == null)
				return true;

			return previous.IsCompleted();
		}


		/// <summary>
		/// Returns null when no item reward is set. Otherwise the lookup is left to the avatar
		/// manager, and GetRewardPreset below does the same for presets.
		/// </summary>
		public static async Task<AvatarPartItem> GetRewardItem(this CareerAchievementData achievement, IUserAvatarManager userAvatarManager)
		{
			if (string.IsNullOrEmpty(achievement.RewardItemId))
				return null;
			return await userAvatarManager.GetAvatarPartItemById(achievement.RewardItemId);
		}

		public static async Task<AvatarPresetData> GetRewardPreset(this CareerAchievementData achievement, IUserAvatarManager userAvatarManager)
		{
			if (string.IsNullOrEmpty(achievement.RewardPresetId))
				return null;
			return await userAvatarManager.GetPresetById(achievement.RewardPresetId);
		}

		public static bool IsStarted(this CareerAchievementData thiz) => thiz.StartedAt != DateTime.MinValue;

		/// <summary>
		/// Completion is checked without increments, so started and not yet unlocked means in
		/// progress.
		/// </summary>
		public static bool IsInProgress(this CareerAchievementData thiz) => thiz.IsStarted() && !thiz.IsCompleted();

		/// <summary>
		/// Ratio of summed progress to summed targets over all goals together, not capped at 1 the
		/// way GetCurrent caps. Example: targets 10 and 20 with progress 15 and 0 give 15 / 30 =
		/// 0.5.
		/// </summary>
		public static double GetProgress(this CareerAchievementData thiz)
		{
			var totalGoals = thiz.GoalsDefinitions.Sum(g => g.Value);
			var achievedGoals = thiz.GoalsProgress.Sum(p => p.Value);
			return achievedGoals / totalGoals;
		}

		/// <summary>
		/// Copies each achievement with the DeepCopy above, and null elements stay null. The list
		/// itself must not be null, since Select rejects a null source.
		/// </summary>
		public static List<CareerAchievementData> DeepCopy(this List<CareerAchievementData> thiz)
		{
			return thiz.Select(a => a.DeepCopy()).ToList();
		}

		/// <summary>
		/// Returns current and total as display text plus a unit postfix. For distance, climb and
		/// calories both numbers go through the same formatter. The postfix comes from the total's
		/// call, so both numbers share the total's unit.
		/// </summary>
		public static (string Current, string Total, string Postfix) GetAchievementProgressStrings(
			this SoldeTia.Bff.Model.Response.AchievementType type,
			double currentProgress,
			double totalGoal,
			UnitSystem unitSystem
		)
		{
			switch (type)
			{
				case SoldeTia.Bff.Model.Response.AchievementType.Distance:
					var (currentDistance, _) = Backend.Utils.Units.FormatDistanceParts(currentProgress, unitSystem);
					var (totalDistance, distancePostfix) = Backend.Utils.Units.FormatDistanceParts(totalGoal, unitSystem);
					return (currentDistance, totalDistance, distancePostfix);
				case SoldeTia.Bff.Model.Response.AchievementType.Climb:
					var (currentElevation, _) = Backend.Utils.Units.FormatClimbParts(currentProgress, unitSystem);
					var (totalElevation, climbPostfix) = Backend.Utils.Units.FormatClimbParts(totalGoal, unitSystem);

					return (currentElevation, totalElevation, climbPostfix);
				// Calories are formatted without the unit system, unlike distance and climb.
				case SoldeTia.Bff.Model.Response.AchievementType.Kcal:
					var (currentCalories, _) = Backend.Utils.Units.FormatCaloriesParts(currentProgress);
					var (totalCalories, caloriesPostfix) = Backend.Utils.Units.FormatCaloriesParts(totalGoal);

					return (currentCalories, totalCalories, caloriesPostfix);
				case SoldeTia.Bff.Model.Response.AchievementType.Time:
					var currentString = Backend.Utils.TimeFormatter.Format(currentProgress, Backend.Utils.TimeFormat.VerboseHoursMinutesSpaced);
					var totalString = Backend.Utils.TimeFormatter.Format(totalGoal, Backend.Utils.TimeFormat.VerboseHoursMinutesSpaced);

					// The verbose time format carries its own units, so the postfix is a single
					// space.
					return (currentString, totalString, " ");
				case SoldeTia.Bff.Model.Response.AchievementType.Sessions:
				case SoldeTia.Bff.Model.Response.AchievementType.DeviceDays:
					// Counts are printed with the invariant culture and carry no unit.
					return (currentProgress.ToString(CultureInfo.InvariantCulture), totalGoal.ToString(CultureInfo.InvariantCulture), string.Empty);
				// Any other type yields three empty strings rather than throwing.
				default:
					return (string.Empty, string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Summed progress, clamped to the summed targets. Example: progress 12000 against targets
		/// 10000 gives 10000.
		/// </summary>
		public static double GetCurrent(this CareerAchievementData achievement)
		{
			var achievedSum = achievement.GoalsProgress.Sum(g => g.Value);
			var maxTotal = achievement.GoalsDefinitions.Sum(g => g.Value);
			return achievedSum > maxTotal ? maxTotal : achievedSum;
		}
	}

	/// <summary>
	/// Pairs a goal name with an action that is run on a goal's data together with a dictionary of
	/// named values.
	/// </summary>
	public class CareerAchievementGoalCalculationRule
	{
		public CareerInAppUpdateableAchievementsGoals Name { get; }

		public Action<CareerAchievementGoalData, Dictionary<string, double>> CalculationFunc { get; }

		public CareerAchievementGoalCalculationRule(CareerInAppUpdateableAchievementsGoals name, Action<CareerAchievementGoalData, Dictionary<string, double>> calculationFunc)
		{
			this.Name = name;
			// A null action is rejected with ArgumentNullException, so CalculationFunc is never
			// null after construction.
			this.CalculationFunc = calculationFunc 
			                       ?? throw new ArgumentNullException("calculationFunc", "The calculation function cannot be null!");
		}
	}

	[Serializable]
	public class CareerAchievementGoalData
	{
		[JsonPropertyName("goalId")]
		public string Id;

		[JsonPropertyName("value")]
		[JsonConverter(typeof(NullSkipConverter<double>))]
		public double Value;
	}

	/// <summary>
	/// Has no members.
	/// </summary>
	public class CareerAchievementsRefreshedMessage { }

	public static class CareerAchievementGoalNamesExtension
	{
		/// <summary>
		/// Inverse of ToAchievementGoalName for the four known goals. Any other value, Unknown
		/// included, gives "unknown", which maps back to Unknown.
		/// </summary>
		public static string ConvertToString(this CareerInAppUpdateableAchievementsGoals thiz)
		{
			return thiz switch
			{
				CareerInAppUpdateableAchievementsGoals.DistanceInMeters => "distanceInMeters",
				CareerInAppUpdateableAchievementsGoals.ElevationInMeters => "elevationInMeters",
				CareerInAppUpdateableAchievementsGoals.KCalBurned => "kilocaloriesBurned",
				CareerInAppUpdateableAchievementsGoals.MovingTimeInSeconds => "movingTimeInSeconds",
				_ => "unknown",
			};
		}

		/// <summary>
		/// Matching is exact and case-sensitive. Any other string, null included, maps to Unknown.
		/// </summary>
		public static CareerInAppUpdateableAchievementsGoals ToAchievementGoalName(this string name)
		{
			return name switch
			{
				"distanceInMeters" => CareerInAppUpdateableAchievementsGoals.DistanceInMeters,
				"elevationInMeters" => CareerInAppUpdateableAchievementsGoals.ElevationInMeters,
				"kilocaloriesBurned" => CareerInAppUpdateableAchievementsGoals.KCalBurned,
				"movingTimeInSeconds" => CareerInAppUpdateableAchievementsGoals.MovingTimeInSeconds,
				_ => CareerInAppUpdateableAchievementsGoals.Unknown,
			};
		}
	}
}
