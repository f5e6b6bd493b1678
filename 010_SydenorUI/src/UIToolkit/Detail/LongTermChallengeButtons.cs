/*
 * Drives the action area of a long-term challenge detail page. On each load, Set stores the view
 * model and chooses which of the join button, ride box, finished box and unfinished box to show
 * from the joined, ended and all-stages-completed flags. The ride box shows either the current
 * unfinished stage or the next one to unlock, with the route name fetched asynchronously. The join
 * button registers through the challenge manager, and the ride button dispatches a training start
 * for the current stage. Both click handlers read the view model that Set stored.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.LongTermChallenge;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils.Training;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
public class LongTermChallengeButtons : DetailContainerScript
{
	private readonly LongTermChallengeManager longTermChallengeManager;
	private readonly Button joinButton;
	private readonly VisualElement rideBox;
	private readonly Label rideStageTitle;
	private readonly Label rideStageName;
	private readonly Button rideButton;
	private readonly VisualElement unfinishedBox;
	private readonly VisualElement finishedBox;
	/// <summary>
	/// Replaced on every container load; the click handlers read it.
	/// </summary>
	private LongTermChallengeViewModel data;
	public LongTermChallengeButtons(VisualElement root, DetailPageButtonsContainer<LongTermChallengeViewModel> container)
	: this(root)
	{
		InitContainer(container);
	}
	public LongTermChallengeButtons(VisualElement root)
	: base(root)
	{
		RegisterContainerLoaded<DetailPageButtonsContainer<LongTermChallengeViewModel>>(Set);
		longTermChallengeManager = Caliburn.Micro.IoC.Get<LongTermChallengeManager>();
		joinButton = root.AssertQ<Button>("Join");
		rideBox = root.AssertQ("RideBox");
		rideStageTitle = rideBox.AssertQ<Label>("StageTitle");
		rideStageName = rideBox.AssertQ<Label>("StageName");
		rideButton = rideBox.AssertQ<Button>("Ride");
		unfinishedBox = root.AssertQ("Unfinished");
		finishedBox = root.AssertQ("Finished");
		
		joinButton.AsyncClicked(RegisterToChallengeAsync);
		rideButton.Clicked(StartCurrentStage);
	}
	public void Set(DetailPageButtonsContainer<LongTermChallengeViewModel> container)
	{
		data = container.Data;
		var hasJoined = data.Data.UserData.HasJoined;
		var isEnded = data.Data.HasEnded();
		var hasStarted = data.Data.HasStarted();
		var hasAllFinished = data.Data.UserCompletedAllStages();
		// Join shows until the user joins or the challenge ends, and at most one of the other
		// three boxes shows. For example, joined, not ended and not all done shows only the ride
		// box.
		joinButton.SetDisplay(!hasJoined && !isEnded);
		rideBox.SetDisplay(hasJoined && !hasAllFinished && !isEnded);
		finishedBox.SetDisplay(isEnded && hasAllFinished);
		unfinishedBox.SetDisplay(isEnded && !hasAllFinished);
		if (hasJoined && !hasAllFinished && !isEnded)
		{
			var currentStage = data.Data.GetCurrentStage();
			var nextStage = data.Data.GetNextToUnlockStage();
			// The current stage is shown only if it exists and is not yet completed; otherwise the
			// next stage to unlock is shown.
			var showUnfinished = currentStage != null && !data.Data.UserCompletedStage(currentStage.Id);
			var stageData = showUnfinished ? currentStage : nextStage;
			rideStageTitle.text = I18n.Get(showUnfinished ? "LongTermChallengeCurrentStageTitle" : "LongTermChallengeNextStageTitle").ToUpper();
			rideButton.SetSoftEnabled(stageData.IsUnlocked);
			// A locked stage shows a countdown to nextStage's UnlockDate instead of the ride
			// label.
			rideButton.text = stageData.IsUnlocked ? I18n.Get("LongTermChallengeRideNowButton").ToUpper() : I18n.Get("LongTermChallengeOpensIn", TimeTextHelper.Abbreviate(nextStage.UnlockDate.Value - DateTime.UtcNow)).ToUpper();
			// Cleared first so the previous route name is not shown while the new one loads.
			rideStageName.text = string.Empty;
			// Fire-and-forget: the route name is filled in after Set has returned.
			LoadRouteName(stageData.TaskId).AsyncCall();
		}
	}
	private async Task LoadRouteName(int routeId)
	{
		var route = await Caliburn.Micro.IoC.Get<IRouteManager>().GetRouteOverviewAsync(routeId);
		rideStageName.text = route.Name;
	}
	public void StartCurrentStage()
	{
		if (data.Data == null)
		{
			return;
		}
		var currentStage = data.Data.GetCurrentStage();
		// There is nothing to ride if there is no current stage or it is already completed.
		if (currentStage == null || data.Data.UserCompletedStage(currentStage.Id))
		{
			return;
		}
		var settings = TrainingPrepareSettingsData.CreateRide(currentStage.TaskId);
		UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(settings));
	}
	/// <summary>
	/// Only registers; it does not itself change which buttons are shown.
	/// </summary>
	public async Task RegisterToChallengeAsync()
	{
		if (data.Data == null)
		{
			return;
		}
		await longTermChallengeManager.RegisterForChallengeAsync(data.Data.Id);
	}
}
}
