/*
 * Builds the end-of-session summary sent to the app: rewards, averages, totals and, for some
 * workouts, an FTP test result. The factory takes a general activity summary view model and fills
 * the nested models from its stats and zone values. When the view model is a workout summary, the
 * general mapping runs first and the FTP block is added afterwards. Each nested model compares its
 * fields exactly, and the outer model compares the nested ones, treating two nulls as equal.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Workout;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;
using JsonPropertyAttribute = System.Text.Json.Serialization.JsonPropertyNameAttribute;
namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
	public class AppTrainingSessionSummaryData
	{
		[JsonPropertyAttribute("rewards")]
		public AppTrainingSessionSummaryRewardsData Rewards { get; set; }
		
		[JsonPropertyAttribute("average")]
		public AppTrainingSessionSummaryAvarageData Averages { get; set; }
		
		[JsonPropertyAttribute("total")]
		public AppTrainingSessionSummaryTotalData Totals { get; set; }
		
		[JsonPropertyAttribute("ftpTest")] 
		public AppTrainingSessionSummaryFtpTestData FtpTest { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionSummaryData other))
			{
				return false;
			}
			return EqualityComparer<AppTrainingSessionSummaryRewardsData>.Default.Equals(Rewards, other.Rewards) &&
			       EqualityComparer<AppTrainingSessionSummaryAvarageData>.Default.Equals(Averages, other.Averages) &&
			       EqualityComparer<AppTrainingSessionSummaryTotalData>.Default.Equals(Totals, other.Totals) &&
			       EqualityComparer<AppTrainingSessionSummaryFtpTestData>.Default.Equals(FtpTest, other.FtpTest)
				;
		}

		public override int GetHashCode()
		{
			var hashCode = 1638266051;
			hashCode = (hashCode * -1521134295) + EqualityComparer<AppTrainingSessionSummaryRewardsData>.Default.GetHashCode(Rewards);
			hashCode = (hashCode * -1521134295) + EqualityComparer<AppTrainingSessionSummaryAvarageData>.Default.GetHashCode(Averages);
			hashCode = (hashCode * -1521134295) + EqualityComparer<AppTrainingSessionSummaryTotalData>.Default.GetHashCode(Totals);
			hashCode = (hashCode * -1521134295) + EqualityComparer<AppTrainingSessionSummaryFtpTestData>.Default.GetHashCode(FtpTest);
			return hashCode;
		}
	}
	
	public static class AppTrainingSessionSummaryDataFactory
	{
		/// <summary>
		/// Overload resolution happens at compile time, so the runtime type test is what sends a
		/// workout summary to the workout overload. Without it, a workout summary passed in under
		/// its base type would take the base path and never get FtpTest.
		/// </summary>
		public static AppTrainingSessionSummaryData CreateSummary(ActivitySummaryViewModel summaryData)
		{
			return summaryData is WorkoutActivitySummaryViewModel workoutSummary
				? CreateSummaryDataInternal(workoutSummary)
				: CreateSummaryDataInternal(summaryData);
		}

		/// <summary>
		/// Fills coins and experience, average speed and cadence from Stats, average power and
		/// heart rate from each zone set's PrimaryAvgValue, and distance, total time and moving
		/// time from Stats. FtpTest stays null on this path.
		/// </summary>
		private static AppTrainingSessionSummaryData CreateSummaryDataInternal(ActivitySummaryViewModel summaryData)
		{
			return new AppTrainingSessionSummaryData()
			{
				Rewards = new AppTrainingSessionSummaryRewardsData()
				{
					Coins = summaryData.EarnedCoins,
					Experience = summaryData.EarnedExperience
				},
				Averages = new AppTrainingSessionSummaryAvarageData()
				{
					Speed = summaryData.Stats.AvgSpeed,
					Cadence = summaryData.Stats.AvgCadence,
					Power = summaryData.PowerZones.PrimaryAvgValue,
					HeartRate = summaryData.HeartRateZones.PrimaryAvgValue
				},
				Totals = new AppTrainingSessionSummaryTotalData()
				{
					Distance = summaryData.Stats.Distance,
					Time = summaryData.Stats.TotalTime,
					MovingTime = summaryData.Stats.MovingTime
				}
			};
		}

		private static AppTrainingSessionSummaryData CreateSummaryDataInternal(WorkoutActivitySummaryViewModel summaryData)
		{
			// The cast makes the call resolve to the base overload; without it the call would
			// resolve to this method again and recurse.
			var data = CreateSummaryDataInternal((ActivitySummaryViewModel) summaryData);
			// FtpTest is filled only when the workout says the save-FTP result should be shown;
			// otherwise it stays null. OldFtp comes from a cast to int, which drops any fraction,
			// so a UserFtp of 249.7 becomes 249.
			if (summaryData.Workout.ShouldShowSaveFtpResult(summaryData.FtpTestResult))
			{
				data.FtpTest = new AppTrainingSessionSummaryFtpTestData()
				{
					NewFtp = summaryData.FtpTestResult.NewFtp,
					OldFtp = (int) summaryData.FtpTestResult.UserFtp,
					SaveFtp = summaryData.FtpTestResult.FtpIncreased
				};
			}
			return data;
		}
	}

	/// <summary>
	/// Holds the coins and experience earned in the session; two instances are equal only when both
	/// numbers match.
	/// </summary>
	public class AppTrainingSessionSummaryRewardsData
	{
		[JsonPropertyAttribute("experience")]
		public int Experience { get; set; }
		
		[JsonPropertyAttribute("coins")]
		public int Coins { get; set; }
		
		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionSummaryRewardsData other))
			{
				return false;
			}
			return Experience == other.Experience &&
			       Coins == other.Coins;
		}

		public override int GetHashCode()
		{
			var hashCode = 163731435;
			hashCode = (hashCode * -1521134295) + Experience.GetHashCode();
			hashCode = (hashCode * -1521134295) + Coins.GetHashCode();
			return hashCode;
		}
	}
    /// <summary>
    /// All four averages are compared with exact double equality.
    /// </summary>
    public class AppTrainingSessionSummaryAvarageData
    {
	    [JsonPropertyAttribute("speed")]
        public double Speed { get; set; }

        [JsonPropertyAttribute("cadence")]
        public double Cadence { get; set; }
        
        [JsonPropertyAttribute("power")]
        public double Power { get; set; }
        
        [JsonPropertyAttribute("heartRate")]
        public double HeartRate { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionSummaryAvarageData other))
			{
				return false;
			}
			return Speed == other.Speed &&
			       Cadence == other.Cadence &&
			       Power == other.Power &&
			       HeartRate == other.HeartRate;
		}

		public override int GetHashCode()
		{
			var hashCode = 99094651;
			hashCode = (hashCode * -1521134295) + Speed.GetHashCode();
			hashCode = (hashCode * -1521134295) + Cadence.GetHashCode();
			hashCode = (hashCode * -1521134295) + Power.GetHashCode();
			hashCode = (hashCode * -1521134295) + HeartRate.GetHashCode();
			return hashCode;
		}
	}

	/// <summary>
	/// Totals for elapsed time, moving time and distance, compared with exact double equality.
	/// </summary>
	public class AppTrainingSessionSummaryTotalData
	{
		[JsonPropertyAttribute("time")]
		public double Time { get; set; }
		
		[JsonPropertyAttribute("movingTime")]
		public double MovingTime { get; set; }
		
		[JsonPropertyAttribute("distance")]
		public double Distance { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionSummaryTotalData other))
			{
				return false;
			}
			return Time == other.Time &&
			       MovingTime == other.MovingTime &&
			       Distance == other.Distance;
		}

		public override int GetHashCode()
		{
			var hashCode = -125093594;
			hashCode = (hashCode * -1521134295) + Time.GetHashCode();
			hashCode = (hashCode * -1521134295) + MovingTime.GetHashCode();
			hashCode = (hashCode * -1521134295) + Distance.GetHashCode();
			return hashCode;
		}
	}

	/// <summary>
	/// These properties carry Newtonsoft attributes, which System.Text.Json does not read, so under
	/// System.Text.Json they are written with their C# property names unless a naming policy
	/// changes them.
	/// </summary>
	public class AppTrainingSessionSummaryFtpTestData
	{
		[Newtonsoft.Json.JsonProperty("oldFtp")]
		public int OldFtp { get; set; }
		
		[Newtonsoft.Json.JsonProperty("newFtp")]
		public int NewFtp{ get; set; }
		
		[Newtonsoft.Json.JsonProperty("saveFtp")]
		public bool SaveFtp{ get; set; }
		
		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionSummaryFtpTestData other))
			{
				return false;
			}

			return OldFtp == other.OldFtp &&
			       NewFtp == other.NewFtp &&
			       SaveFtp == other.SaveFtp;
		}

		public override int GetHashCode()
		{
			var hashCode = -125093594;
			hashCode = (hashCode * -1521134295) + OldFtp.GetHashCode();
			hashCode = (hashCode * -1521134295) + NewFtp.GetHashCode();
			hashCode = (hashCode * -1521134295) + SaveFtp.GetHashCode();
			return hashCode;
		}
	}
}
