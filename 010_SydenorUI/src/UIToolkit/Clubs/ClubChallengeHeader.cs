/*
 * Fills a club challenge banner from challenge detail and member progress data, and picks one of
 * two layouts. SetData first sets the images and the phase countdown text. It then asks
 * TrySetExtraInfo whether an informational message should replace the normal view. If so,
 * SetExtraInfo hides the main and progress areas and wires the button to an action chosen for that
 * state. Otherwise SetData shows the main area with route counts and a row of progress pips. Both
 * paths store an action in clickAction, which the root click handler from the constructor runs,
 * and both finish by resetting picking so the button stays clickable.
 */
using System;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.ClubChallenge.Content;
using Sydenor.Backend.ClubChallenge.Models;
using Sydenor.Backend.Social.Model;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
	/// <summary>
	/// Element references are looked up once in the constructor and reused on every SetData call,
	/// so the same header can be refilled with new data without rebuilding its tree.
	/// </summary>
	public class ClubChallengeHeader : UitkTemplateScript
	{
		private readonly RemoteImage challengeBackground;
		private readonly Label countdownLabel;
		private readonly Image routesLockedIcon;
		private readonly Label routesLockedLabel;

		private readonly VisualElement progressContainer;
		private readonly VisualElement progressElements;
		private readonly Image progressIcon;
		private readonly Label lockedRoutesLabel;
		private readonly Label separatorLabel;
		private readonly Label totalRoutesLabel;

		private readonly Button viewChallengeButton;
		private readonly VisualElement mainContainer;
		private readonly VisualElement infoContainer;

		private readonly VisualElement bannerBackground;
		private readonly VisualElement bannerContainer;
		private readonly VisualElement rightContainer;
		private readonly RemoteImage logoImage;
		
		/// <summary>
		/// Stored at the start of each SetData so that ShowChallengeDetailScreen, which runs later
		/// on a click, opens the latest challenge. When it is null or empty, that method does
		/// nothing.
		/// </summary>
		private string challengeId;
		/// <summary>
		/// The action the root runs when clicked. It is replaced on every SetData and is null until
		/// the first call, so clicks before then do nothing.
		/// </summary>
		private Action clickAction;
		
		private readonly Label extraInfoCountdownLabel;
		private readonly Label extraInfoLabel;

		private const string ProgressClassName = "progress-element";
		/// <summary>
		/// Added when the user has used every lock slot. It goes on the icon, the labels and every
		/// pip, and on pips it replaces the per-pip ProgressLockedClassName.
		/// </summary>
		private const string LockedClassName = "blocked";
		private const string ProgressLockedClassName = "on";
		/// <summary>
		/// The five compact class names are toggled together by PlaceViewChallengeButton and stay
		/// in step with one another.
		/// </summary>
		private const string CompactBannerClassName = "club-challenge-banner--compact";
		private const string CompactMainContainerClassName = "club-challenge-main-container--compact";
		private const string CompactBannerContainerClassName = "club-challenge-banner-container--compact";
		private const string CompactLogoImageClassName = "club-challenge-logo-image--compact";
		private const string CompactRightContainerClassName = "club-challenge-right-container--compact";
		
		public ClubChallengeHeader(VisualElement root) : base(root)
		{
			challengeBackground = root.AssertQ<RemoteImage>("ChallengeImageBackground");
			extraInfoCountdownLabel = root.AssertQ<Label>("ExtraInfoCountdownLabel");
			bannerContainer = root.AssertQ<VisualElement>("ClubChallengeBannerContainer");
			mainContainer = root.AssertQ("MainContainer");
			infoContainer = root.AssertQ("InfoContainer");
			bannerBackground = root.AssertQ("ClubChallengeBannerBackground");
			countdownLabel = mainContainer.AssertQ<Label>("CountdownLabel");
			
			routesLockedIcon = mainContainer.AssertQ<Image>("RoutesLockedIcon");
			routesLockedLabel = mainContainer.AssertQ<Label>("RoutesLockedLabel");
			
			rightContainer = root.AssertQ<VisualElement>("RightContainer");
			progressContainer = root.AssertQ("Progress");
			progressElements = progressContainer.AssertQ("ProgressElements");
			progressIcon = progressContainer.AssertQ<Image>("ProgressIcon");

			lockedRoutesLabel = progressContainer.AssertQ<Label>("ProgressDone");
			separatorLabel = progressContainer.AssertQ<Label>("ProgressSeparator");
			totalRoutesLabel = progressContainer.AssertQ<Label>("ProgressGoal");
			
			viewChallengeButton = root.AssertQ<Button>("ViewChallengeButton");

			extraInfoLabel = root.AssertQ<Label>("ExtraInfoLabel");
			logoImage = root.AssertQ<RemoteImage>("LogoImage");
			
			// Stays hidden until SetExtraInfo shows it for a special state.
			extraInfoLabel.SetDisplay(false);
			// Child picking is switched off, and then only the button is set back to
			// PickingMode.Position, so it can still take its own clicks.
			Root.DeactivateChildrenPicking(false);
			viewChallengeButton.pickingMode = PickingMode.Position;

			// The lambda reads clickAction when the click happens, so later assignments change
			// what a click does without registering a new handler.
			Root.Clicked(() => { clickAction?.Invoke(); });
		}
		
		public void SetData(ClubChallengeDetailData challengeDetailData, ClubChallengeMemberProgressData memberProgressData, string clubId, bool isClubOwner)
		{
			challengeId = challengeDetailData.Id;

			// Prefers the header-specific image and falls back to the general background when the
			// header URL is null or empty.
			challengeBackground.Url = !string.IsNullOrEmpty(challengeDetailData.HeaderBackgroundImageUrl)
				? challengeDetailData.HeaderBackgroundImageUrl
				: challengeDetailData.BackgroundImageUrl;
			
			logoImage.Url = challengeDetailData.LogoImageUrl;
			
			// Only the Preparation and Riding phases have an end date. Every other phase passes
			// null to the countdown helper.
			var phaseEndDate = challengeDetailData.Phase switch
			{
				ClubChallengePhase.Preparation => challengeDetailData.PreparationPhaseAvailableTo,
				ClubChallengePhase.Riding => challengeDetailData.RidingPhaseAvailableTo,
				_ => default(DateTime?)
			};
			
			var phaseEndDateText = ClubChallengeHelper.GetPhaseDescriptionTimeText(
				challengeDetailData.Phase,
				challengeDetailData.AvailableFrom,
				phaseEndDate);
			
			// When an extra-info state applies, SetExtraInfo has already set the layout, the
			// button and clickAction, so the normal layout is skipped.
			if (TrySetExtraInfo(challengeDetailData, phaseEndDateText, clubId, isClubOwner))
			{
				return;
			}

			// Undoes the extra-info layout a previous SetData call may have left on this reused
			// header.
			extraInfoLabel.SetDisplay(false);
			extraInfoCountdownLabel.SetDisplay(false);
			progressContainer.SetDisplay(true);
			mainContainer.SetDisplay(true);
			viewChallengeButton.SetDisplay(true);
			clickAction = ShowChallengeDetailScreen;
			viewChallengeButton.Clicked(ShowChallengeDetailScreen);
			// Make root clickable if it's needed
			Root.EnableInClassList("custom-cursor--pointer", clickAction != null);
			
			countdownLabel.SetTextOrHide(phaseEndDateText);
			
			var phaseIconVectorImage = ClubChallengeHelper.GetPhaseIcon(challengeDetailData.Phase);
			routesLockedIcon.vectorImage = phaseIconVectorImage;
			
			string routesLockedText;
			// In Preparation the label shows the club's locked goals, so 3 locked out of 10 passes
			// "3/10" to the translation. Other phases show completed goals in the same format.
			if (challengeDetailData.Phase == ClubChallengePhase.Preparation)
			{
				var lockedRoutesCountInChallenge = $"{challengeDetailData.GoalsLockedCount}/{challengeDetailData.GoalsCount}";
				routesLockedText = I18n.Get("ClubChallengeLockedRoutesLabel", lockedRoutesCountInChallenge);
			}
			else
			{
				var finishedRoutesCountInChallenge = $"{challengeDetailData.GoalsCompletedCount}/{challengeDetailData.GoalsCount}";
				routesLockedText = I18n.Get("ClubChallengeFinishedRoutesLabel", finishedRoutesCountInChallenge);
			}
			
			routesLockedLabel.text = routesLockedText;

			// Results and Finished both count as finished. They get the compact layout and no
			// progress row.
			var challengeIsFinished = challengeDetailData.Phase is ClubChallengePhase.Results or ClubChallengePhase.Finished;

			PlaceViewChallengeButton(challengeIsFinished);
			
			if (challengeIsFinished)
			{
				progressContainer.SetDisplay(false);
				viewChallengeButton.text = I18n.Get("ClubChallengeSeeResultsHeaderButton").ToUpper();
			}
			else
			{
				progressContainer.SetDisplay(true);
				viewChallengeButton.text = I18n.Get("ClubChallengeViewChallengeButton").ToUpper();
				// Without member data the count is 0. In Preparation every locked item counts. In
				// other phases only locked items marked Completed count, so two locked items with
				// one completed gives 1.
				var lockedRoutesInChallenge = memberProgressData != null ? challengeDetailData.Phase == ClubChallengePhase.Preparation 
					? memberProgressData.LockedItems.Count 
					: memberProgressData.LockedItems.Count(x => x.Completed) : 0;
				var maxLockedRoutesAllowed = challengeDetailData.Rules.MaxCountOfItemsLockedByUser;
				// Needs an exact match. With a limit of 3, it is true at 3 locked and false at 2.
				var allLocked = lockedRoutesInChallenge == maxLockedRoutesAllowed;
				
				progressIcon.vectorImage = phaseIconVectorImage;
				progressIcon.EnableInClassList(LockedClassName, allLocked);
				lockedRoutesLabel.text = lockedRoutesInChallenge.ToString();
				lockedRoutesLabel.EnableInClassList(LockedClassName, allLocked);
				separatorLabel.EnableInClassList(LockedClassName, allLocked);
				totalRoutesLabel.text = maxLockedRoutesAllowed.ToString();
				totalRoutesLabel.EnableInClassList(LockedClassName, allLocked);

				// The pip row is rebuilt on each call, with one pip per allowed lock slot. For a
				// limit of 3 with 1 locked, the first pip gets "on" and the others stay plain. At
				// 3 of 3, all three get "blocked" instead.
				progressElements.Clear();
				for (var i = 0; i < maxLockedRoutesAllowed; i++)
				{
					var progressElement = new VisualElement();
					// Pips ignore picking so they never catch clicks meant for the root.
					progressElement.pickingMode = PickingMode.Ignore;
					progressElement.AddToClassList(ProgressClassName);
					
					if (allLocked)
					{
						progressElement.EnableInClassList(LockedClassName, true);
					}
					else
					{
						progressElement.EnableInClassList(ProgressLockedClassName, i < lockedRoutesInChallenge);
					}
					
					progressElements.Add(progressElement);
				}
			}

			// Runs again here because the pips were just added after the constructor's pass.
			Root.DeactivateChildrenPicking(false);
			viewChallengeButton.pickingMode = PickingMode.Position;
		}

		/// <summary>
		/// With true, the banner, containers and logo switch to their compact variants and the info
		/// container is hidden. With false, all of these return to the full layout.
		/// </summary>
		private void PlaceViewChallengeButton(bool inMainContainer)
		{
			bannerBackground.EnableInClassList(CompactBannerClassName, inMainContainer);
			bannerContainer.EnableInClassList(CompactBannerContainerClassName, inMainContainer);
			mainContainer.EnableInClassList(CompactMainContainerClassName, inMainContainer);
			logoImage.EnableInClassList(CompactLogoImageClassName, inMainContainer);
			rightContainer.EnableInClassList(CompactRightContainerClassName, inMainContainer);
			infoContainer.SetDisplay(!inMainContainer);
		}

		private void ShowInviteToClubDialog(string clubId, bool isClubOwner)
		{
			Screens.ShowUitkDialog(new InviteToGroupDialog(clubId, GroupType.Club, isClubOwner));
		}

		/// <summary>
		/// Does nothing if SetData has not yet supplied a challenge id.
		/// </summary>
		private void ShowChallengeDetailScreen()
		{
			if (string.IsNullOrEmpty(challengeId))
			{
				return;
			}

			Screens.Push(new ClubChallengeScreenAddress(challengeId));
		}

		/// <summary>
		/// Returns true after setting up a message layout, or false when SetData should draw the
		/// normal layout. Upcoming is handled before the helper is asked. Its button opens the
		/// rules screen, filled with the goal count and the minimum and maximum lock limits.
		/// </summary>
		private bool TrySetExtraInfo(ClubChallengeDetailData challengeDetailData, string countDownText, string clubId, bool isClubOwner)
		{
			if (challengeDetailData.Phase == ClubChallengePhase.Upcoming)
			{
				return SetExtraInfoAndReturn(countDownText, 
					I18n.Get("ClubChallengeUpcomingPhaseDescriptionLabel", challengeDetailData.Rules.MinActiveMembersToCompleteChallenge), 
					I18n.Get("ClubChallengeViewDetailsButton").ToUpper(), () =>
					{
						var rulesScreen = Screens.Create<ClubChallengeRulesScreen>();
						rulesScreen.SetData(challengeDetailData.LogoImageUrl, challengeDetailData.GoalsCount,
							challengeDetailData.Rules.MinCountOfItemsLockedToCompleteChallenge,
							challengeDetailData.Rules.MaxCountOfItemsLockedByUser);
						Screens.Push(rulesScreen);
					});
			}

			// The helper turns phase, membership, qualification and lock counts into a state. Only
			// the four states handled below produce a message.
			var extraInfoState = ClubChallengeHelper.GetExtraInfoState(
				challengeDetailData.Phase,
				challengeDetailData.HasClubEnoughMembers,
				challengeDetailData.HasQualifiedForRidingPhase,
				challengeDetailData.UserGoalsLockedCount,
				challengeDetailData.GoalsLockedCount,
				challengeDetailData.GoalsCount);

			switch (extraInfoState)
			{
				// In Preparation the text includes the minimum number of active members. In later
				// phases a generic text asking for more members for the next challenge is used
				// instead.
				case ClubChallengeHelper.ClubChallengeExtraInfoState.NotEnoughMembers:
					// All members aren't enough to qualify for ridding phase
					return SetExtraInfoAndReturn(countDownText,
						challengeDetailData.Phase == ClubChallengePhase.Preparation
							? I18n.Get("ClubChallengeInviteMembersDescriptionLabel", 
								challengeDetailData.Rules.MinActiveMembersToCompleteChallenge)
							: I18n.Get("ClubChallengeInviteMembersForNextOneDescriptionLabel"),
						I18n.Get("ClubChallengeInviteMembersButton"),
						() => ShowInviteToClubDialog(clubId, isClubOwner));
				// No action is passed, so the button is hidden and a click on the root falls back
				// to the challenge detail screen.
				case ClubChallengeHelper.ClubChallengeExtraInfoState.NotQualifiedForRiding:
					// Member didn't finish enough phase 1 goals to be able to participate in riding phase
					return SetExtraInfoAndReturn(countDownText,
						I18n.Get("ClubChallengeNotEnoughLockedItemsInRidingPhaseDescriptionLabel"),
						string.Empty, null);
				case ClubChallengeHelper.ClubChallengeExtraInfoState.NoLockedItemsAllGoalsLocked:
					// User has no locked items but all user goals are locked in riding phase
					return SetExtraInfoAndReturn(countDownText, 
						I18n.Get("ClubChallengeUserHasNoLockedItemsInRidingPhaseDescriptionLabel"), 
						I18n.Get("ClubChallengeViewChallengeButton"), 
						ShowChallengeDetailScreen);
				case ClubChallengeHelper.ClubChallengeExtraInfoState.NoLockedItemsInRiding:
					// User has no locked items but there are at least 1 unlocked items in riding phase
					return SetExtraInfoAndReturn(countDownText,
						I18n.Get("ClubChallengeUserHasNoLockedItemsInPreparationPhaseDescriptionLabel"),
						I18n.Get("ClubChallengeLockRoutesButton"),
						ShowChallengeDetailScreen);
				default:
					return false;
			}
		}

		private bool SetExtraInfoAndReturn(string countDownText, string extraInfoText, string buttonText, Action buttonAction)
		{
			SetExtraInfo(countDownText, extraInfoText, buttonText, buttonAction);
			return true;
		}

		/// <summary>
		/// Always uses the non-compact layout and hides the main and progress areas, so the message
		/// and countdown take their place.
		/// </summary>
		private void SetExtraInfo(string countDownText, string extraInfoText, string buttonText, Action buttonAction)
		{
			PlaceViewChallengeButton(false);
			extraInfoLabel.SetDisplay(true);
			extraInfoCountdownLabel.SetDisplay(true);
			progressContainer.SetDisplay(false);
			mainContainer.SetDisplay(false);
			extraInfoCountdownLabel.SetTextOrHide(countDownText);
			extraInfoLabel.text = extraInfoText;
			// buttonText must not be null, because ToUpper would throw. Callers that want no
			// button pass string.Empty.
			viewChallengeButton.text = buttonText.ToUpper();

			if (buttonAction != null)
			{
				viewChallengeButton.SetDisplay(true);
				viewChallengeButton.Clicked(buttonAction);
			}
			else
			{
				viewChallengeButton.SetDisplay(false);
			}

			// Falls back to the detail screen, so in this path clickAction is never null and the
			// root always gets the pointer class.
			clickAction = buttonAction ?? ShowChallengeDetailScreen;
			
			// Make root clickable if it's needed
			Root.EnableInClassList("custom-cursor--pointer", clickAction != null);
			
			// Resets picking because earlier layout changes may have left the button or its
			// children in a different state.
			Root.DeactivateChildrenPicking(false);
			viewChallengeButton.pickingMode = PickingMode.Position;
		}
	}
}
