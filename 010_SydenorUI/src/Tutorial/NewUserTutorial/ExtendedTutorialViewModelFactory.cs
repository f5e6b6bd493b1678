/*
 * Builds the step lists for each stage of the new-user tutorial. Create resolves the dashboard
 * screen's root UI Toolkit element once and passes it to a per-stage builder chosen by
 * NewUserTutorialType. Each builder returns a NewUserTutorialViewModel whose steps carry localized
 * text, an overlay style and usually a GetHighlightedView callback. Those callbacks are closures,
 * so their element queries run only when a callback is invoked, against whatever tree exists then,
 * not when the model is built. Most stages end with a focused step pointing at a control to tap,
 * with the Next button and title hidden, and Outro is the only stage that sets IsLast.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.ContentMenu.Buttons;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Dashboard;
using Sydenor.UI.UIToolkit.UserMenu;
using Sydenor.UI.UserProfile;
using PeldaRia.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
	public static class ExtendedTutorialViewModelFactory
	{
		/// <summary>
		/// Step identifiers assigned to each step's Name. ProfileName is reused by the last intro
		/// step and by the user-menu step, so a name is not unique across stages.
		/// </summary>
		private const string WelcomeName = "welcome";
		private const string HomeName = "home";
		private const string StatusBarName = "status_bar";
		private const string ClubChatName = "club_chat";
		private const string TrainingStatusName = "training_status";
		private const string ProfileName = "profile";
		private const string ProfileDetailName = "profile_detail";
		private const string ProfileBackName = "profile_back";
		private const string RoutesName = "routes";
		private const string RoutesDetailName = "routes_detail";
		private const string RoutesSearchName = "routes_search";
		private const string EventsName = "events";
		private const string EventsDetailName = "events_detail";
		private const string WorkoutsName = "workouts";
		private const string WorkoutsDetailName = "workouts_detail";
		private const string SocialName = "social";
		private const string SocialDetailName = "social_detail";
		private const string SocialClubDetailName = "social_club_detail";
		private const string SocialCommunitiesDetailName = "social_communities_detail";
		private const string NewContentName = "new_content";
		private const string NewDetailName = "new_content_detail";
		private const string ChallengesName = "challenges";
		private const string ChallengeYourselfName = "challenge_yourself";
		private const string OutroName = "outro";

		/// <summary>
		/// Resource paths for the two full-screen steps: the welcome step at the start of the intro
		/// and the closing outro step.
		/// </summary>
		private const string WelcomeBackgroundPath = "Images/Backgrounds/Tutorial/tutorial_welcome";
		private const string OutroBackgroundPath =
			"Images/Backgrounds/Tutorial/tutorial_outro_animation";

		/// <summary>
		/// The dashboard lookup may return null, leaving mainScreenVE null. The builders only
		/// capture it, so a missing screen is not detected here and shows up only when a step's
		/// callback runs. UserProfileMenuToUserProfile and UserProfileToHome ignore it and resolve
		/// their own screens. Any NewUserTutorialType value without an arm throws.
		/// </summary>
		public static NewUserTutorialViewModel Create(NewUserTutorialType tutorialType)
		{
			DashboardContentScreen mainScreen = Common.ScreenSystem.Screens.GetScreen<DashboardContentScreen>();
			VisualElement mainScreenVE = mainScreen == null ? null : mainScreen.RootVisualElement;

			return tutorialType switch
			{
				NewUserTutorialType.HomeIntroToUserProfile => CreateHomeIntroToUserProfile(mainScreenVE),
				NewUserTutorialType.UserProfileMenuToUserProfile => CreateUserProfileMenuToUserProfile(),
				NewUserTutorialType.UserProfileToHome => CreateUserProfileToHome(),
				NewUserTutorialType.HomeToChallenges => CreateHomeToChallenges(mainScreenVE),
				NewUserTutorialType.ChallengesToRoutes => CreateChallengesToRoutes(mainScreenVE),
				NewUserTutorialType.RoutesToEvents => CreateRoutesToEvents(mainScreenVE),
				NewUserTutorialType.EventsToWorkouts => CreateEventsToWorkouts(mainScreenVE),
				NewUserTutorialType.WorkoutsToSocial => CreateWorkoutsToSocial(mainScreenVE),
				NewUserTutorialType.SocialToNew => CreateSocialToNew(mainScreenVE),
				NewUserTutorialType.NewToOutro => CreateNewToOutro(mainScreenVE),
				NewUserTutorialType.Outro => CreateOutro(mainScreenVE),
				_ => throw new Exception($"Can't create view for tutorial {tutorialType}"),
			};
		}

		private static NewUserTutorialViewModel CreateHomeIntroToUserProfile(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// The opening step uses the Full overlay with the welcome image and no
						// GetHighlightedView, so nothing is focused. Later steps narrow from the
						// whole StatusBar to its ChatBackground and TrainingScoreBackground
						// children, each with its own pointer location. Only the training-score
						// step is flagged to be skipped when its element is not visible.
						OverlayStyle = OverlayStyle.Full,
						Title = I18n.Get("tutorialIntroTitle"),
						Description = I18n.Get("tutorialIntroDescription"),
						BackgroundImagePath = WelcomeBackgroundPath,
						Name = WelcomeName
					},
					new()
					{
						Title = I18n.Get("tutorialHomeTitle"),
						Description = I18n.Get("tutorialHomeDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = HomeName
					},
					new()
					{
						Title = I18n.Get("tutorialHomeStatusBarTitle"),
						Description = I18n.Get("tutorialHomeStatusBarDescription"),
						GetHighlightedView = () => (null, mainScreenVE.Q("StatusBar")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.Top,
						Name = StatusBarName
					},
					new()
					{
						Title = I18n.Get("tutorialStatusBarClubChatTitle"),
						Description = I18n.Get("tutorialStatusBarClubChatDescription"),
						GetHighlightedView = () => (null, mainScreenVE.Q("StatusBar").Q("ChatBackground")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopRight,
						Name = ClubChatName
					},
					new()
					{
						Title = I18n.Get("tutorialStatusBarTrainingStatusTitle"),
						Description = I18n.Get("tutorialStatusBarTrainingStatusDescription"),
						GetHighlightedView = () => (null, mainScreenVE.Q("StatusBar").Q("TrainingScoreBackground")),
						SkipWhenHighlightedViewIsNotVisible = true,
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Name = TrainingStatusName
					},
					new()
					{
						Description = I18n.Get("tutorialTapMenuDescription"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("AvatarImage")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = ProfileName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateUserProfileMenuToUserProfile()
		{
			// The user menu screen is resolved now, but its RootVisualElement is read only when
			// the callback runs. CornerRadiusOverride 60 and HighlightOutset Vector2.one * 30 =
			// (30, 30) widen the focus area around the Profile element.
			UserMenuScreen userMenuScreen = Common.ScreenSystem.Screens.GetScreen<UserMenuScreen>();
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						Description = I18n.Get("tutorialTapMenuProfile"),
						GetHighlightedView = () => (null, userMenuScreen.RootVisualElement.Q("Profile")),
						CornerRadiusOverride = 60,
						HighlightOutset = Vector2.one * 30,
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = ProfileName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateUserProfileToHome()
		{
			// Unlike the dashboard lookups, profileScreen is dereferenced immediately, so the
			// profile screen must be available from the screen system or this method throws.
			// CloseOnEscape is switched off as a side effect of building the model, before any
			// step is shown, and the setting stays on the screen after this returns.
			ProfileScreenBase profileScreen = Common.ScreenSystem.Screens.GetScreen<ProfileScreenBase>();
			profileScreen.CloseOnEscape = false;
			// The GameObject is captured now, but GetComponentInChildren runs inside the callback.
			// It returns the first active UIIconButton on that object or its children at that
			// moment. This is the one step that fills the first tuple slot with a component view
			// and leaves the UI Toolkit slot null.
			GameObject profileScreenGo = profileScreen.gameObject;
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						Title = I18n.Get("tutorialTapMenuProfileTitle"),
						Description = I18n.Get("tutorialTapMenuProfileDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = ProfileDetailName
					},
					new()
					{
						Description = I18n.Get("tutorialTapBackToHomeButton"),
						GetHighlightedView = () =>
						(profileScreenGo.GetComponentInChildren<Workout.Common.UIIconButton>(), null),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = ProfileBackName
					},
				}
			};
		}

		private static NewUserTutorialViewModel CreateHomeToChallenges(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// Single-step stage that points straight at the content menu's
						// ChallengeButton.
						Description = I18n.Get("tutorialTapViewChallenges"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("ChallengeButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = ChallengesName
					},
				}
			};
		}

		private static NewUserTutorialViewModel CreateChallengesToRoutes(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// A text-only Gradient step explains challenges before the focused step on
						// RoutesButton.
						Title = I18n.Get("tutorialChallengeTitle"),
						Description = I18n.Get("tutorialChallengeDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = ChallengeYourselfName
					},
					new()
					{
						Description = I18n.Get("tutorialTapRouteLibrary"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("RoutesButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = RoutesName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateRoutesToEvents(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// The search step is the only one that calls AssertQTile. It resolves a
						// tile by a relative DashboardScreen address with the component path
						// RoutesMenu, CustomTile, route-search. It scrolls to that tile and may be
						// skipped when the tile is not visible. It keeps the Gradient overlay
						// rather than Focused, with the same 60 radius and (30, 30) outset as the
						// user-menu step.
						Title = I18n.Get("tutorialRoutesDetailTitle"),
						Description = I18n.Get("tutorialRoutesDetailDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = RoutesDetailName
					},
					new()
					{
						Title = I18n.Get("tutorialRoutesSearchTitle"),
						Description = I18n.Get("tutorialRoutesSearchDescription"),
						GetHighlightedView = () => (null, mainScreenVE.AssertQTile(new ContentContainerAddress("DashboardScreen", null, AddressType.RelativeAddress).WithComponent(new[] { "RoutesMenu", "CustomTile", "route-search" }))),
						SkipWhenHighlightedViewIsNotVisible = true,
						ScrollToHighlightedView = true,
						CornerRadiusOverride = 60,
						HighlightOutset = Vector2.one * 30,
						OverlayStyle = OverlayStyle.Gradient,
						Name = RoutesSearchName
					},
					new()
					{
						Description = I18n.Get("tutorialTapUpcomingEvents"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("EventsButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = EventsName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateEventsToWorkouts(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						Title = I18n.Get("tutorialUpcomingEventsDetailTitle"),
						Description = I18n.Get("tutorialUpcomingEventsDetailDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = EventsDetailName
					},
					new()
					{
						Description = I18n.Get("tutorialTapViewWorkouts"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("WorkoutsButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = WorkoutsName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateWorkoutsToSocial(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						Title = I18n.Get("tutorialViewWorkoutsTitle"),
						Description = I18n.Get("tutorialViewWorkoutsDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = WorkoutsDetailName
					},
					new()
					{
						Description = I18n.Get("tutorialTapSocial"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("SocialButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = SocialName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateSocialToNew(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// The Clubs and Communities steps use a null-conditional chain. If
						// AssertQContainer yields null, or the container has no ScrollView
						// descendant, the `is { }` pattern fails and the callback returns (null,
						// null). In that case neither tuple slot is filled. Otherwise the
						// ScrollView itself, not the container, is highlighted and scrolled into
						// view.
						Title = I18n.Get("tutorialSocialTitle"),
						Description = I18n.Get("tutorialSocialDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = SocialDetailName
					},
					new()
					{
						Title = I18n.Get("tutorialSocialClubTitle"),
						Description = I18n.Get("tutorialSocialClubDescription"),
						GetHighlightedView = () => mainScreenVE
							.AssertQContainer(new ContentContainerAddress("DashboardScreen", null, AddressType.RelativeAddress)
							.WithComponent(new[] { "Clubs" }))?
							.Q("ScrollView") is { } vElement1 ? (null, vElement1) : (null, null),
						ScrollToHighlightedView = true,
						CornerRadiusOverride = 60,
						HighlightOutset = Vector2.one * 30,
						OverlayStyle = OverlayStyle.Gradient,
						Name = SocialClubDetailName
					},
					new()
					{
						Title = I18n.Get("tutorialSocialCommunitiesTitle"),
						Description = I18n.Get("tutorialSocialCommunitiesDescription"),
						GetHighlightedView = () => mainScreenVE
							.AssertQContainer(new ContentContainerAddress("DashboardScreen", null, AddressType.RelativeAddress)
							.WithComponent(new[] { "Communities" }))?
							.Q("ScrollView") is { } vElement2 ? (null, vElement2) : (null, null),
						ScrollToHighlightedView = true,
						CornerRadiusOverride = 60,
						HighlightOutset = Vector2.one * 30,
						OverlayStyle = OverlayStyle.Gradient,
						Name = SocialCommunitiesDetailName
					},
					new()
					{
						Description = I18n.Get("tutorialTapNew"),
						GetHighlightedView = () => (null, mainScreenVE.Q("ContentMenu").Q("NewsButton")),
						OverlayStyle = OverlayStyle.Focused,
						PointerLocation = PointerLocation.TopLeft,
						Hide = { HideView.NextButton, HideView.Title },
						Name = NewContentName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateNewToOutro(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// One Gradient explanation with no highlight, so unlike the earlier
						// hand-offs this stage has no step pointing at a control to tap.
						Title = I18n.Get("tutorialNewTitle"),
						Description = I18n.Get("tutorialNewDescription"),
						OverlayStyle = OverlayStyle.Gradient,
						Name = NewDetailName
					},
				},
			};
		}

		private static NewUserTutorialViewModel CreateOutro(VisualElement mainScreenVE)
		{
			return new NewUserTutorialViewModel()
			{
				Steps = new List<NewUserTutorialStepViewModel>()
				{
					new()
					{
						// Outro overlay with the animation background and no localized text.
						// IsLast is set on this model only among the builders here.
						OverlayStyle = OverlayStyle.Outro,
						BackgroundImagePath = OutroBackgroundPath,
						Name = OutroName
					},
				},
				IsLast = true
			};
		}

		/// <summary>
		/// Filters to buttons whose address targets DashboardScreen, then takes the first whose
		/// address is a DashboardScreenAddress with ActiveTab equal to dashboardScreenTab. Other
		/// address types fail the property pattern. An empty array or no matching tab throws, so
		/// null is never returned, and a null array makes LINQ's Where throw ArgumentNullException.
		/// The match is returned typed as a PeldaRia UIView.
		/// </summary>
		private static global::PeldaRia.UI.UIView GetActionButton(ContentMenuButton[] buttons,
			DashboardScreenTab dashboardScreenTab)
		{
			ContentMenuButton button = buttons.Where(b => b.Address.ScreenType == ScreenType.DashboardScreen)
				.FirstOrDefault(b => b.Address is DashboardScreenAddress { ActiveTab: var tab } && tab == dashboardScreenTab);

			if (button == null) throw new Exception($"Can't find button of type {dashboardScreenTab}");

			return button;
		}
	}
}
