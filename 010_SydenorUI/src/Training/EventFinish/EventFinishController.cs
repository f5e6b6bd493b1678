/*
 * Tracks the main rider's progress to the event finish line in a race and keeps a leaderboard of
 * finish results. Initialize sets up the finish point and an empty result holder for race
 * trainings only. SetMultiplayer subscribes to server result updates. Update, called each frame,
 * compares the rider's old and new route distance to detect crossing the finish or completing a
 * lap. A local finish inserts the rider into the leaderboard and reports the time to the server.
 * Server pushes are merged into the same list, and both merge paths keep it sorted by time with
 * one entry per rider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Network;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.EventFinish
{
    public class EventFinishController : MonoBehaviourWithLog
	{
		private ISignalRAppStateProvider signalRAppStateProvider;
		private NetworkControllerWatch networkController;
		private EventTraining training;
		private TrainingScreenSettings settings;
		/// <summary>
		/// Route distance seen on the previous Update; crossings are detected between this value
		/// and the new one.
		/// </summary>
		private double lastKnownDistance;
		/// <summary>
		/// Fastest closed lap seen so far, compared by MovingTime.
		/// </summary>
		private Lap multiLapBestLap;
		public Backend.Route.Detail.EventFinish EventFinish { get; private set; }
		private EventFinishResult eventFinishResult;
		
		public Action<Lap, Lap, int, bool> OnLapFinishAction { get; set; }
		
		public Action<List<UserEventFinishResult>, UserEventFinishResult> OnEventFinishUpdateAction { get; set; }
		
		public List<UserEventFinishResult> EventFinishResults => eventFinishResult?.UserResults;

		/// <summary>
		/// Null when there is no result list yet or the main rider has no entry in it.
		/// </summary>
		public UserEventFinishResult CurrentUserEventFinishResult
		{
			get
			{
				var results = EventFinishResults;
				if (results == null)
					return null;
				
				return results.FirstOrDefault(r => r.FirebaseUid == training.MainRider.FirebaseUid);
			}	
		}
		
		public bool IsRace => settings.IsRace();

		public void Initialize(RouteDetail route, TrainingScreenSettings settingsToSet, EventTraining trainingToSet, IUserSettingsManager settingsManager, ISignalRAppStateProvider signalRStateProvider)
		{
			if (route == null || trainingToSet == null)
				return;
			
			settings = settingsToSet;
			signalRAppStateProvider = signalRStateProvider;
			// For non-race trainings eventFinishResult stays null, so Update and server pushes do
			// nothing.
			if (settings.ActivityTrainingType != ActivityTrainingType.Race)
				return;

			// A missing settings manager is only logged and setup continues.
			if (settingsManager == null)
			{
				log.Error($"EventFinish - Error during initialization - user settings manager not instantiated!");
			}
			training = trainingToSet;

			EventFinish = RouteUtils.InitEventFinishFromRoute(route, IsRace);
			// Without a finish point the result holder is never created, which keeps the
			// controller inactive.
			if (EventFinish == null)
				return;

			eventFinishResult = new EventFinishResult();
		}
		
		public void SetMultiplayer(NetworkControllerWatch networkControllerToSet)
		{
			networkController = networkControllerToSet;
			// Only race-ride controllers subscribe and request the current results;
			// UnsetMultiplayer must be called with the same controller to remove the handler.
			if (networkController is NetworkControllerRaceRide)
			{
				networkController.MultiplayerClientDataManager.EventFinishDataChanged += UpdateEventFinishResultsFromMpServer;
				RequestEventFinishResults();
			}
		}

		public void UnsetMultiplayer()
		{
			if (networkController is NetworkControllerRaceRide)
			{
				networkController.MultiplayerClientDataManager.EventFinishDataChanged -= UpdateEventFinishResultsFromMpServer;
			}
		}

		private int currentLap = 1;
		public void Update()
		{
			if (eventFinishResult == null || EventFinish == null)
				return;

			// A null controller also returns here, because null is not equal to true.
			if (networkController?.MultiplayerClientDataManager.IsMainRiderInit != true)
				return;

			if (UpdateEventFinish(training.MainRider.RouteDistance))
			{
				TryRequestRaceEventFinishResult();
			}
		}

		private void UpdateEventFinishResultsFromMpServer(List<UserEventFinishResult> newResults)
		{
			if (eventFinishResult == null)
				return;

			if (settings.EventData == null && training.MainRider.RouteDistanceModified)
				return;
			
			// If the server already has an entry for the main rider, the local entry is dropped so
			// the server's entry is the one kept.
			if (!newResults.IsNullOrEmpty() && newResults.Any(r => r.FirebaseUid == training.MainRider.FirebaseUid))
			{
				eventFinishResult?.UserResults?.RemoveAll(r => r.FirebaseUid == training.MainRider.FirebaseUid);
			}

			// Sorting by time before grouping makes First the fastest entry per rider; positions
			// are then renumbered 1..n. A null newResults sets the list to null.
			var updatedResults = newResults?
				.Concat(eventFinishResult?.UserResults ?? new List<UserEventFinishResult>())
				.OrderBy(r => r.TimeMilliseconds)
				.GroupBy(r => r.FirebaseUid)
				.Select(g => g.First())
				.Select((r, idx) =>
				{
					r.Position = idx + 1;
					return r;
				})
				.ToList();
			
			eventFinishResult.UserResults = updatedResults;
			
			// Listeners and the SignalR state (top five) are only updated once the main rider is
			// at the finish.
			if (training != null && training.MainRider.IsAtFinish)
			{
				var userResult = updatedResults?.FirstOrDefault(r => r.FirebaseUid == training.MainRider.FirebaseUid);
				OnEventFinishUpdateAction?.Invoke(updatedResults, userResult);
				if (signalRAppStateProvider != null)
					signalRAppStateProvider.SetEventResult(updatedResults?.Take(5).ToList(), userResult);	
			}
		}

		private bool UpdateEventFinish(double newDistance)
		{
			var oldDistance = lastKnownDistance;
			lastKnownDistance = newDistance;

			var routeDistance = settings.EventData?.Route.DistanceMeters ?? 0;
			// Example: with a 10000 m route, old 9990 and new 10010 give lapsPassed 0 and a new
			// whole count of 1, so a lap is reported. A finish crossing is checked first and also
			// runs the lap update itself.
			var lapsPassed = routeDistance > 0 ? (int)(oldDistance / routeDistance) : 0;
			var lapsPassedNow = routeDistance > 0 && (int)(newDistance / routeDistance) > lapsPassed;

			if (oldDistance < EventFinish.DistanceMeters && newDistance >= EventFinish.DistanceMeters)
			{
				OnRiderPassFinish();
				return true;
			}

			if (lapsPassedNow)
			{
				TryUpdateMultiLapRace();
			}

			return false;
		}

		private void OnRiderPassFinish()
		{
			var riderFirebaseUid = training.MainRider.FirebaseUid;
			var time = training.GetTrainingElapsedTime();
			var allResults = eventFinishResult?.UserResults ?? new List<UserEventFinishResult>();
			
			// Position is computed against the list before the rider is inserted; time is stored
			// both as whole milliseconds and as a TimeSpan.
			var finishResult = new UserEventFinishResult
			{
				FirebaseUid = riderFirebaseUid,
				TimeMilliseconds = (int)(time * 1000),
				Time = TimeSpan.FromSeconds(time),
				Position = GetRelativePosition(time, allResults)
			}.UpdateRiderInfo(training.MainRider);
			
			var updatedResults = allResults
				.Where(r => r.FirebaseUid != riderFirebaseUid)
				.Append(finishResult)
				.OrderBy(r => r.TimeMilliseconds)
				.GroupBy(r => r.FirebaseUid)
				.Select(g => g.First())
				.ToList();
			
			// Every entry after the new one moves down a place. Example: A at 60 s (1) and B at 90
			// s (2) with a rider at 75 s gives the rider 2, and B becomes 3.
			for (var i = updatedResults.IndexOf(finishResult) + 1; i < updatedResults.Count; i++)
			{
				var result = updatedResults[i];
				result.Position++;
			}
			
			if (eventFinishResult != null)
				eventFinishResult.UserResults = updatedResults;

			if (networkController is NetworkControllerRaceRide networkControllerRaceRide)
				networkControllerRaceRide.MultiplayerClientDataManager.SetEventFinishResult(TimeSpan.FromSeconds(time));

			TryUpdateMultiLapRace();
		}

		private void TryUpdateMultiLapRace()
		{
			if (settings.EventData is not EventRaceDetail checkpointEvent || settings.CanReportLapResults() == false)
				return;
			
			var lap = training.Lap();
			if (lap == null)
				return;

			// A lap counts as a closed loop when its distance is within 5 m of the route distance.
			var isLoopClosed = Math.Abs(lap.Distance - checkpointEvent.Route.DistanceMeters) < 5;
			// Listeners receive the best lap from before this one; currentLap starts at 1 and
			// increases on every call, closed or not.
			OnLapFinishAction?.Invoke(lap, multiLapBestLap, currentLap++, isLoopClosed);

			if (isLoopClosed)
			{
				if (multiLapBestLap == null || multiLapBestLap.MovingTime > lap.MovingTime)
					multiLapBestLap = lap;
			}
		}

		private void TryRequestRaceEventFinishResult()
		{
			var trainingEvent = training;
			if (trainingEvent == null)
				return;
			
			if (!networkController.IsRace)
				return;

			// No result request is sent while EventTime is below 60.
			if (trainingEvent.EventTime < 60)
				return;

			networkController.MultiplayerClientDataManager.RequestFinishEventFinishResults();
		}
		
		private void RequestEventFinishResults()
		{
			networkController.MultiplayerClientDataManager.RequestFinishEventFinishResults();
		}
		
		/// <summary>
		/// Walks results in their stored order and stops at the first one not faster than the given
		/// time. If that result's position joins its neighbours, its position is returned (at least
		/// 1). Otherwise the result is the negated position of the previous result, or -1 when
		/// there is none. An empty list gives 1.
		/// </summary>
		public static int GetRelativePosition(double timeInSeconds, List<UserEventFinishResult> results)
		{
			if (results.IsNullOrEmpty())
				return 1;

			UserEventFinishResult previousResult = null;
			foreach (var result in results)
			{
				if (timeInSeconds > result.Time.TotalSeconds)
				{
					previousResult = result;
					continue;
				}

				if (IsInContinuousPositions(result, results))
				{
					return result.Position > 0 ? result.Position : 1;
				}
				return previousResult != null ? -previousResult.Position : -1;
			}

			// When every result is faster, the last entry decides: position 100 gives -100, a gap
			// before it gives its negated position, otherwise its position plus one.
			var latestResult = results.Last();
			if (latestResult.Position == 100)
				return -100;
			
			if (!IsInContinuousPositions(latestResult, results))
				return -latestResult.Position;
			
			return latestResult.Position + 1;
		}

		private static bool IsInContinuousPositions(UserEventFinishResult result, List<UserEventFinishResult> results)
		{
			// Continuous means the previous or next entry's position differs by exactly one; a
			// single-entry list always counts, and an entry not found in the list does not.
			if (results.Count == 1)
				return true;
			
			var currentIndex = results.IndexOf(result);
			var currentPosition = result.Position;
			if (currentIndex == -1)
				return false;
			
			var previousIsConsequent = currentIndex > 0 && results[currentIndex - 1].Position == currentPosition - 1;
			var nextIsConsequent = currentIndex < results.Count - 1 && results[currentIndex + 1].Position == currentPosition + 1;
			return previousIsConsequent || nextIsConsequent;
		}
	}
}
