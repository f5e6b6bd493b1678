/*
 * Defines the JSON model of a training session's state, plus the event result types nested in it,
 * with field-by-field value equality so two snapshots of the state can be compared. The session
 * model composes summary, event result, virtual gear, pace partner and chat models, and each of
 * these is compared through its own Equals. Event results are built from route finish records: one
 * item for the user and one list item per finisher. Clone copies a session by serializing it to
 * JSON and reading it back, so only what the serializer writes and can set survives the copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Network.SignalR.AppState.Models;
using Sydenor.Backend.Utils;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Network.SignalR.AppState.Models
{
	public class AppTrainingSessionData : AppStateData
	{
		[JsonPropertyName("type")]
		public AppTrainingSessionType Type { get; set; }
		
		[JsonPropertyName("phase")]
		public AppTrainingSessionPhaseType Phase { get; set; }
		
		[JsonPropertyName("itemId")]
		public string ItemId { get; set; }
		
		[JsonPropertyName("routeId")]
		public int RouteId { get; set; }
		
		[JsonPropertyName("trainingState")]
		public AppStateTrainingState TrainingState { get; set; }
		
		/// <summary>
		/// Starts at -1 until a countdown value is assigned.
		/// </summary>
		[JsonPropertyName("countdown")]
		public int Countdown { get; set; } = -1;
		
		/// <summary>
		/// Get-only and rebuilt on every read, so each instance reports the same four sensor names
		/// in the same order and this member never differs between two instances.
		/// </summary>
		[JsonPropertyName("connectedSensors")]
		public List<string> ConnectedSensors => new List<string>()
		{
			"speed","heartRate","power","cadence"
		};

		[JsonPropertyName("appRideCameraMode")]
		public AppRideCameraMode AppRideCameraMode { get; set; }
		
		[JsonPropertyName("guiVisible")]
		public bool GuiVisible { get; set; }
		
		[JsonPropertyName("canSendKudos")]
		public bool CanSendKudos { get; set; } = true;
		
		[JsonPropertyName("canTakeSnapshot")]
		public bool CanTakeSnapshot { get; set; } = true;
		
		[JsonPropertyName("sessionId")]
		public Guid SessionId { get; set; }
		
		[JsonPropertyName("areKudosAllowed")]
		public bool AreKudosAllowed { get; set; }
		
		/// <summary>
		/// Both snapshot sequences start empty rather than null, so code that enumerates a freshly
		/// built instance does not hit a null.
		/// </summary>
		[JsonPropertyName("snapshots")]
		public IEnumerable<string> Snapshots { get; set; } = Enumerable.Empty<string>();
		
		[JsonPropertyName("selectedSnapshots")]
		public IEnumerable<string> SelectedSnapshots { get; set; } = Enumerable.Empty<string>();
		
		/// <summary>
		/// Comes from a shared constant, so it is the same on every instance and can never make two
		/// instances unequal.
		/// </summary>
		[JsonPropertyName("maxSnapshotsSelectionCount")]
		public int MaxSnapshotsSelectionCount => ActivityConstants.MaxSnapshotsSelectionCount;
		
		[JsonPropertyName("workoutControlMode")]
		public Sydenor.Backend.Training.ResistanceControlMode WorkoutControlMode { get; set; }

		[JsonPropertyName("activityId")]
		public string ActivityId { get; set; }
		
		[JsonPropertyName("summary")]
		public AppTrainingSessionSummaryData Summary { get; set; }
		
		[JsonPropertyName("eventResult")] 
		public AppTrainingSessionEventResult EventResult { get; set; }

		[JsonPropertyName("virtualGearIndicator")]
		public AppVirtualGearData VirtualGearIndicator { get; set; }

		[JsonPropertyName("pacePartners")]
		public AppTrainingSessionPacePartners PacePartners { get; set; }

		[JsonPropertyName("chat")]
		public AppTrainingSessionChatData Chat { get; set; }

		/// <summary>
		/// State is a member inherited from AppStateData and is set to Ride here, while the GUI
		/// starts visible and the camera starts at Front; a JSON round trip then overwrites these
		/// with whatever values the serializer reads.
		/// </summary>
		public AppTrainingSessionData()
		{
			State = AppStateType.Ride;
			GuiVisible = true;
			AppRideCameraMode = AppRideCameraMode.Front;
		}

		/// <summary>
		/// Produces a deep copy by writing this instance to JSON and parsing it back into a new
		/// object. Get-only members such as ConnectedSensors are recomputed rather than copied, and
		/// any member the serializer skips comes back with its constructor or initializer default.
		/// </summary>
		public AppTrainingSessionData Clone()
		{
			return JsonUtils.ToObject<AppTrainingSessionData>(JsonUtils.ToJSON(this));
		}

		/// <summary>
		/// Returns false for null or any other type, then requires base.Equals and every listed
		/// member to match. Nested models go through EqualityComparer.Default, which treats two
		/// nulls as equal and otherwise calls the nested type's own Equals. The sequences are
		/// compared element by element through NullableSequenceEqual. Countdown is not among the
		/// compared members.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionData other))
			{
				return false;
			}
			return base.Equals(obj) &&
			       State == other.State &&
			       Type == other.Type &&
			       Phase == other.Phase &&
			       ItemId == other.ItemId &&
			       RouteId == other.RouteId &&
			       TrainingState == other.TrainingState &&
			       SessionId == other.SessionId &&
			       ActivityId == other.ActivityId &&
			       AreKudosAllowed == other.AreKudosAllowed &&
			       CanSendKudos == other.CanSendKudos &&
			       CanTakeSnapshot == other.CanTakeSnapshot &&
			       MaxSnapshotsSelectionCount == other.MaxSnapshotsSelectionCount &&
			       Snapshots.NullableSequenceEqual(other.Snapshots) &&
			       SelectedSnapshots.NullableSequenceEqual(other.SelectedSnapshots) &&
			       ConnectedSensors.NullableSequenceEqual(other.ConnectedSensors) &&
			       AppRideCameraMode == other.AppRideCameraMode &&
			       GuiVisible == other.GuiVisible &&
			       WorkoutControlMode == other.WorkoutControlMode &&
			       EqualityComparer<AppTrainingSessionSummaryData>.Default.Equals(Summary, other.Summary) &&
			       EqualityComparer<AppTrainingSessionEventResult>.Default.Equals(EventResult, other.EventResult) &&
			       EqualityComparer<AppVirtualGearData>.Default.Equals(VirtualGearIndicator, other.VirtualGearIndicator) &&
			       EqualityComparer<AppTrainingSessionPacePartners>.Default.Equals(PacePartners, other.PacePartners) &&
			       EqualityComparer<AppTrainingSessionChatData>.Default.Equals(Chat, other.Chat)
				;
		}

		/// <summary>
		/// Hashes the snapshot sequences by reference, not by content, and includes Countdown,
		/// which Equals ignores.
		/// </summary>
		public override int GetHashCode()
		{
			// Folds each member into a running value by multiplying by a fixed constant and adding
			// that member's hash, so the order of the lines affects the result.
			var hashCode = 1951548828;
			hashCode = hashCode * -1521134295 + base.GetHashCode();
			hashCode = hashCode * -1521134295 + State.GetHashCode();
			hashCode = hashCode * -1521134295 + Type.GetHashCode();
			hashCode = hashCode * -1521134295 + Phase.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ItemId);
			hashCode = hashCode * -1521134295 + RouteId.GetHashCode();
			hashCode = hashCode * -1521134295 + TrainingState.GetHashCode();
			// ConnectedSensors is a new list on every read, so it is joined into the single string
			// "speed,heartRate,power,cadence" and that string is hashed, which makes the value
			// stable across calls.
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(string.Join(",", ConnectedSensors));
			hashCode = hashCode * -1521134295 + Countdown.GetHashCode();
			hashCode = hashCode * -1521134295 + AppRideCameraMode.GetHashCode();
			hashCode = hashCode * -1521134295 + GuiVisible.GetHashCode();
			hashCode = hashCode * -1521134295 + SessionId.GetHashCode();
			hashCode = hashCode * -1521134295 + AreKudosAllowed.GetHashCode();
			hashCode = hashCode * -1521134295 + CanSendKudos.GetHashCode();
			hashCode = hashCode * -1521134295 + CanTakeSnapshot.GetHashCode();
			hashCode = hashCode * -1521134295 + MaxSnapshotsSelectionCount.GetHashCode();
			hashCode = hashCode * -1521134295 + WorkoutControlMode.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<IEnumerable<string>>.Default.GetHashCode(Snapshots);
			hashCode = hashCode * -1521134295 + EqualityComparer<IEnumerable<string>>.Default.GetHashCode(SelectedSnapshots);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ActivityId);
			hashCode = hashCode * -1521134295 + EqualityComparer<AppTrainingSessionSummaryData>.Default.GetHashCode(Summary);
			hashCode = hashCode * -1521134295 + EqualityComparer<AppTrainingSessionEventResult>.Default.GetHashCode(EventResult);
			hashCode = hashCode * -1521134295 + EqualityComparer<AppVirtualGearData>.Default.GetHashCode(VirtualGearIndicator);
			hashCode = hashCode * -1521134295 + EqualityComparer<AppTrainingSessionPacePartners>.Default.GetHashCode(PacePartners);
			hashCode = hashCode * -1521134295 + EqualityComparer<AppTrainingSessionChatData>.Default.GetHashCode(Chat);
			return hashCode;
		}
	}
	/// <summary>
	/// One row of an event finish table: a finishing position, a display name and a time in
	/// seconds.
	/// </summary>
	public class AppTrainingSessionEventResultItem
	{
		public AppTrainingSessionEventResultItem()
		{
			
		}
		/// <summary>
		/// Copies the finish position, takes the long name form as Name, and converts Time to a
		/// double through its TotalSeconds.
		/// </summary>
		public AppTrainingSessionEventResultItem(Route.Detail.UserEventFinishResult data)
		{
			Position = data.Position;
			Name = data.NameLong;
			Time = data.Time.TotalSeconds;
		}
		
		[JsonPropertyName("position")]
		public int Position { get; set; }

		[JsonPropertyName("name")] 
		public string Name { get; set; }
		
		[JsonPropertyName("time")] 
		public double Time { get; set; }
		
		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionEventResultItem other))
			{
				return false;
			}
			// Time is compared with exact double equality, so even a tiny rounding difference
			// makes two rows unequal.
			return Position == other.Position &&
			       Name == other.Name &&
			       Time == other.Time
				;
		}

		public override int GetHashCode()
		{
			var hashCode = -2073470524;
			hashCode = (hashCode * -1521134295) + Position.GetHashCode();
			hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Name);
			hashCode = (hashCode * -1521134295) + Time.GetHashCode();
			return hashCode;
		}
	} 
	public class AppTrainingSessionEventResult
	{
		public AppTrainingSessionEventResult()
		{
			
		}
		/// <summary>
		/// Wraps the user's own result and maps each entry of allResults, in order, to a row. A
		/// null allResults makes Select throw ArgumentNullException.
		/// </summary>
		public AppTrainingSessionEventResult(Route.Detail.UserEventFinishResult userResult, List<Route.Detail.UserEventFinishResult> allResults)
		{
			UserResult = new AppTrainingSessionEventResultItem(userResult);
			AllResults = allResults.Select(result => new AppTrainingSessionEventResultItem(result)).ToList();
		}
		
		[JsonPropertyName("userResult")]
		public AppTrainingSessionEventResultItem UserResult { get; set; }
		
		[JsonPropertyName("allResults")] 
		public List<AppTrainingSessionEventResultItem> AllResults { get; set; }

		public override bool Equals(object obj)
		{
			if (!(obj is AppTrainingSessionEventResult other))
			{
				return false;
			}
			// Two null AllResults lists count as equal and a single null does not; otherwise the
			// lists must hold equal rows in the same order.
			return EqualityComparer<AppTrainingSessionEventResultItem>.Default.Equals(UserResult, other.UserResult) &&
			       ((AllResults == null && other.AllResults == null) ||
			        (AllResults != null && other.AllResults != null && AllResults.SequenceEqual(other.AllResults)))
				;
		}

		public override int GetHashCode()
		{
			var hashCode = -18710803;
			hashCode = (hashCode * -1521134295) + EqualityComparer<AppTrainingSessionEventResultItem>.Default.GetHashCode(UserResult);
			// List does not override GetHashCode, so AllResults adds the hash of the list
			// reference rather than of its contents.
			hashCode = (hashCode * -1521134295) + EqualityComparer<List<AppTrainingSessionEventResultItem>>.Default.GetHashCode(AllResults);
			return hashCode;
		}
	}    
}
