/*
 * Runs the in-ride UI for route trainings: it finds the UI Toolkit elements by name, wraps them in
 * widgets and wires each one to a route training controller, then fills them with route, riders
 * and settings and later with each new training. CreateController chooses and attaches the
 * controller, and LoadViews already reads Controller, so it relies on CreateController having run
 * first. Init in turn configures the widgets that LoadViews created. Route segment, route climb
 * and ride chat widgets suppress each other through visibility callbacks. Menu, warm-up, cooldown,
 * tutorial and dialog screens are pushed on top of this screen, and the static OpenCustomizeScreen
 * builds a second, controller-less mock copy for layout customization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Recommendation.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.User;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.Climbs;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.Training.Map;
using Sydenor.UI.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.RideNext;
using Sydenor.UI.UIToolkit.RideSettings.PacePartners;
using Sydenor.UI.UIToolkit.Training.Braking;
using Sydenor.UI.UIToolkit.Training.Career;
using Sydenor.UI.UIToolkit.Training.BelsadexCredits;
using Sydenor.UI.UIToolkit.Training.CoolDown;
using Sydenor.UI.UIToolkit.Training.CountDown;
using Sydenor.UI.UIToolkit.Training.Climb;
using Sydenor.UI.UIToolkit.Training.Drafting;
using Sydenor.UI.UIToolkit.Training.Finished;
using Sydenor.UI.UIToolkit.Training.FreeTier;
using Sydenor.UI.UIToolkit.Training.FindRider;
using Sydenor.UI.UIToolkit.Training.InRideInstructions;
using Sydenor.UI.UIToolkit.Training.Kudos;
using Sydenor.UI.UIToolkit.Training.Laps;
using Sydenor.UI.UIToolkit.Training.Magnet;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.MapZoom;
using Sydenor.UI.UIToolkit.Training.NearbyRiders;
using Sydenor.UI.UIToolkit.Training.PacePartners;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.Pause;
using Sydenor.UI.UIToolkit.Training.Profile;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.UI.UIToolkit.Training.RouteClimbs;
using Sydenor.UI.UIToolkit.Training.RouteSegments;
using Sydenor.UI.UIToolkit.Training.Shifting;
using Sydenor.UI.UIToolkit.Training.Time;
using Sydenor.UI.UIToolkit.Training.Tutorial;
using Sydenor.UI.UIToolkit.Training.WarmUp;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training
{
	public class RouteTrainingScreen : TrainingScreen, IRouteTrainingScreen
	{
		public override string AnalyticName => "route-training";

		/// <summary>
		/// Assigned only in CreateController. It holds the same component as baseController, seen
		/// through the route-specific interface.
		/// </summary>
		private Sydenor.UI.Training.IRouteTrainingScreenController Controller { get; set; }

		/// <summary>
		/// Looked up on the screen stack on every read, so it is null whenever no
		/// TrainingMenuScreen is stacked; OpenMenu and the find-rider callbacks rely on this to
		/// tell whether the menu is open.
		/// </summary>
		private TrainingMenuScreen MenuScreen =>
			UIController.Instance.ScreenStack.GetScreen<TrainingMenuScreen>();

		#region View

		/// <summary>
		/// Serialized in the inspector and handed to MainWidget when LoadViews builds it.
		/// </summary>
		[SerializeField] private MainWidgetIndicators mainWidgetIndicators;

		/// <summary>
		/// The view fields below are assigned in LoadViews from named elements under root, so none
		/// of them can be used before LoadViews has run.
		/// </summary>
		private VisualElement controlButtons;
		private Button menuButton;
		private VisualElement menuButtonNewIndicator;
		private MainWidget mainWidget;
		private TimeWidget trainingTimeWidget;
		private RouteProfileWidget profileWidget;
		private ClimbWidget climbWidget;
		private CareerWidget careerWidget;
		private NearbyRidersWidget ridersWidget;
		private KudosSimpleButtonWidget kudosButton;
		private RouteSegmentWidget routeSegmentWidget;
		private RouteSegmentBannerWidget routeSegmentBannerWidget;
		private RouteClimbWidget routeClimbWidget;
		private RouteClimbBannerWidget routeClimbBannerWidget;
		private BrakingWidget brakingWidget;
		private CountDownWidget countDownWidget;
		private FinishedPopUp finishedPopUp;
		private FreeTierWidget freeTierWidget;
		private RideAlertWidget rideAlert;
		private ShiftingWidget shiftingWidget;
		private DraftingWidget draftingWidget;
		private LapResultWidget lapResultWidget;
		private LapButtonWidget lapButton;
		private InRideInstructionWidget instructionWidget;
		private MagnetWidget magnetWidget;
		private PauseButtonWidget pauseButtonWidget;
		private ShiftingControlWidget shiftingControlWidget;
		/// <summary>
		/// Hidden in LoadViews and shown only by ShowMainRiderBannedWidget; its display state also
		/// decides whether its LinkButton joins keyboard navigation.
		/// </summary>
		private VisualElement mainRiderBannedWidget;
		private VisualElement background;
		private BelsadexCreditsWidget belsadexCreditsWidget;
		private BelsadexDataAttributionWidget belsadexDataAttributionWidget;
		private VisualElement belsadexCreditsSpacer;
		private VisualElement bottomGradient;

		#endregion

		/// <summary>
		/// Set in Init; the keep-north map toggle and the warm-up and cooldown overlays read it.
		/// </summary>
		private IUserSettingsManager userSettingsManager;
		private MapZoomWidget mapZoomWidget;
		private RideChatButtonWidget rideChatButtonWidget;
		private RideChatWidget rideChatWidget;
		/// <summary>
		/// Created in Init, so SetNewTraining must not run before Init.
		/// </summary>
		private PacePartnerObserver pacePartnerObserver;
		/// <summary>
		/// Set only by InitTutorial, in tutorial mode with a non-null scenario; otherwise it stays
		/// null and the ?. calls on it do nothing.
		/// </summary>
		private TutorialScreen tutorialScreen;

		/// <summary>
		/// Captured from the menu screen the first time OpenMenu creates it, so CompAppToggleHideUI
		/// can keep the menu's hide toggle in step; it stays null until then.
		/// </summary>
		private Action<bool> menuSetHideInterfaceToggle;

		/// <summary>
		/// Set in Init; stores the Just Ride UI visibility flag that the hide toggles read and
		/// write.
		/// </summary>
		private Sydenor.Backend.Training.Customization.IRideScreenCustomizationManager customizationManager;

		protected override void Awake()
		{
			base.Awake();
			KeepActive = true;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Removing the handler before adding it leaves exactly one CompAppToggleHideUI
			// subscription, however often OnEnable runs.
			InputController.Instance.HideInterface -= CompAppToggleHideUI;
			InputController.Instance.HideInterface += CompAppToggleHideUI;
		}

		protected void OnDisable()
		{
			// The handler is removed here and not in Close, so a disabled screen ignores
			// hide-interface input.
			InputController.Instance.HideInterface -= CompAppToggleHideUI;
		}

		protected override void Update()
		{
			// mockMode is checked first, so a mock screen, whose controller component is destroyed
			// in OpenCustomizeScreen, never reads Controller here. Otherwise the buttons hide
			// while the countdown runs or a warm-up or cooldown is active; a null countdown widget
			// counts as not running.
			var showControlButtons = mockMode
			                         || (!(countDownWidget?.IsRunning ?? false)
			                             && !Controller.IsWarmUpOrCoolDownActive);
			menuButton?.SetDisplay(showControlButtons);
			controlButtons?.SetDisplay(showControlButtons);
		}

		/// <summary>
		/// Shows or hides the shifting buttons, tells the route segment widget whether they are
		/// visible, and mirrors the state onto an OverlayScreenWithShifting if one is on the stack.
		/// routeSegmentWidget is not null-checked, so this must come after LoadViews.
		/// </summary>
		public void ShowShiftingControls(bool display)
		{
			shiftingControlWidget?.SetDisplay(display);

			routeSegmentWidget.VirtualShiftingControlsVisible = display;
			var shiftingScreen = Screens.GetScreen<OverlayScreenWithShifting>();
			if (shiftingScreen != null)
			{
				shiftingScreen.ShiftingButtonsEnabled = display;
			}
		}

		/// <summary>
		/// Configures the widgets built in LoadViews with the route, riders, controllers and
		/// managers of the ride, and reads Controller for the screen variant and tutorial mode. The
		/// order matters in places: the segment widget syncs with its banner only after both are
		/// initialized, and the chat widget reports unread counts to the chat button only after the
		/// button is initialized.
		/// </summary>
		public void Init(TrainingScreenSettings settings, RidersUpdateResolver updateResolver,
			HashSet<CareerTrainingSession> trainingSessions, CareerManager careerManager,
			RouteSegmentsController routeSegmentsController, RouteClimbsController routeClimbsController,
			IRideScreenCustomizationManager rideCustomizationManager,
			ReverseTrialController reverseTrialController, EventFinishController eventFinishController,
			TrainingARController arController, KudosManager kudosManager, IUserSettingsManager userSettingsManager,
			IRouteManager routeManager, DeviceSetManager deviceSetManager)
		{
			// Stored first because the Belsadex visibility lines further down read this field
			// rather than the parameter.
			trainingScreenSettings = settings;
			this.userSettingsManager = userSettingsManager;

			trainingTimeWidget.Init(settings, eventFinishController);
			mainWidget.Init(Controller.RideScreenVariant, settings.Route);
			freeTierWidget.Init(reverseTrialController);
			profileWidget.Init(settings.Route, updateResolver, settings.CanPinDrag(), routeSegmentsController, 
				routeClimbsController, settings.GroupRide?.LeaderId);
			climbWidget.Init(Controller.RideScreenVariant, settings.Route);
			// The two flags follow the training type: a GroupRide gives true and false, a Race
			// gives true and true, and any other type gives false and false.
			ridersWidget.Init(Controller.RideScreenVariant, updateResolver, settings.Friends,
				settings.ActivityTrainingType is ActivityTrainingType.GroupRide or ActivityTrainingType.Race,
				settings.GroupRide?.LeaderId,
				settings.ActivityTrainingType is ActivityTrainingType.Race, 
				() => eventFinishController?.EventFinishResults);
			careerWidget.Init(trainingSessions, careerManager);
			routeSegmentWidget.Init(routeSegmentsController, updateResolver, settings.Friends);
			routeSegmentBannerWidget.Init(routeSegmentsController);
			routeSegmentWidget.SyncWithBanner(routeSegmentBannerWidget);
			routeClimbWidget.Init(routeClimbsController, rideCustomizationManager, Controller.RideScreenVariant);
			routeClimbBannerWidget.Init(routeClimbsController, rideCustomizationManager, Controller.RideScreenVariant);
			lapResultWidget.Init(eventFinishController);
			draftingWidget.Init(Controller.RideScreenVariant, settings.IsDraftingEnabled(userSettingsManager));
			// The lap button gets Controller.CreateLap as its action, plus whether the route has
			// multiple laps.
			lapButton.Init(Controller.CreateLap, settings.IsMultiLap(), Controller.TutorialMode,
				rideCustomizationManager, Controller.RideScreenVariant);
			pauseButtonWidget.Init(rideCustomizationManager, Controller.RideScreenVariant);
			// Passes true in tutorial mode and null otherwise.
			kudosButton.Init(kudosManager, userSettingsManager, Controller.TutorialMode ? true : null);
			shiftingWidget.Init();
			instructionWidget.Init(settings, Controller.RideScreenVariant);
			magnetWidget.Init(updateResolver);
			shiftingControlWidget.Init(deviceSetManager);
			rideChatButtonWidget.InitForRoute(userSettingsManager, Controller.TutorialMode);
			rideChatWidget.InitForRoute(Controller.RideChatController, userSettingsManager);
			rideChatWidget.SetUnreadMessageCountAction(rideChatButtonWidget.UpdateUnreadCount);

			// The pause button is shown only when the controller allows pausing.
			pauseButtonWidget.SetDisplay(Controller.IsPauseAllowed);
			bool isClassicRide = settings.IsClassicRide();

			// Classic rides restore the stored Just Ride visibility: a stored false hides the UI
			// at once. SetHideUI does not read customizationManager, so assigning that field
			// afterwards is fine.
			if (isClassicRide)
			{
				SetHideUI(!rideCustomizationManager.GetJustRideUIVisibility());
			}

			customizationManager = rideCustomizationManager;
			pacePartnerObserver = new PacePartnerObserver();

			// The tutorial is built only in tutorial mode; InitTutorial also ignores a null
			// scenario.
			if (Controller.TutorialMode)
			{
				InitTutorial(settings.RideTutorialScenario);
			}

			// Belsadex credits, spacer, strong gradient and map zoom apply only to non-video routes.
			// With no settings, the comparison to false is false, so they hide.
			belsadexCreditsWidget.SetDisplay(trainingScreenSettings?.IsVideoRoute == false);
			belsadexCreditsSpacer.SetDisplay(trainingScreenSettings?.IsVideoRoute == false);
			bottomGradient.EnableInClassList("strong", trainingScreenSettings?.IsVideoRoute == false);
			mapZoomWidget?.SetDisplay(trainingScreenSettings?.IsVideoRoute == false);

			// Close removes these three handlers. Init adds them with += each time, so running it
			// twice would subscribe them twice.
			InputController.Instance.Play += Controller.ToggleResumePlay;
			InputController.Instance.Increase += Controller.HandleIncrease;
			InputController.Instance.Decrease += Controller.HandleDecrease;
			// Classic rides start with the widgets active (inactive is false); other rides start
			// inactive until SetNewTraining supplies a training.
			UpdateWidgetVisibility(!isClassicRide);
		}

		/// <summary>
		/// Hands a new training, or null, to every widget. A null training gives a null main rider
		/// to the rider widgets and marks the widget set inactive. pacePartnerObserver comes from
		/// Init, so Init must run first.
		/// </summary>
		public override void SetNewTraining(IRealRiderTraining<BaseRouteRider> training)
		{
			var mainRider = training?.MainRider;
			mainWidget.SetTraining(training);
			trainingTimeWidget.SetTraining(training);
			lapButton.SetTraining(training);
			instructionWidget.SetTraining(training);
			magnetWidget.SetTraining(training);
			profileWidget.SetRider(mainRider);
			climbWidget.SetRider(mainRider);
			ridersWidget.SetRider(mainRider);
			brakingWidget.SetRider(mainRider);
			draftingWidget.SetRider(mainRider);
			pacePartnerObserver.SetTraining(training, Controller.PacePartnerManager);
			UpdateWidgetVisibility(training == null);

			// Play the tutorial when a new RouteTraining is started
			if (training is RouteTraining)
			{
				// tutorialScreen is null outside tutorial mode, so other rides skip this.
				tutorialScreen?.Play();
			}

			// Update the new PP indicator periodically
			menuButton.schedule
				.Execute(() => { menuButtonNewIndicator.SetDisplay(Controller.ShouldShowPacePartnerEditNewIndicator); })
				.Every(1000);
		}

		/// <summary>
		/// Each Escape press does one thing, in priority order: it closes the open chat through the
		/// same toggle the chat button uses, otherwise hides the open data attribution, otherwise
		/// opens the menu.
		/// </summary>
		public override void OnEscape()
		{
			// If the chat is open, close it
			if (Controller.RideChatController != null && Controller.RideChatController.IsRideChatOpen)
			{
				rideChatWidget.OnChatToggled();
			}
			// Else if the data attribution is open, close it
			else if (belsadexDataAttributionWidget.GetDisplay())
			{
				belsadexDataAttributionWidget.SetDisplay(false);
			}
			else
			{
				// Else open the menu
				OpenMenu();
			}
		}

		/// <summary>
		/// A pause request opens the menu, except while a StartOverOrTeleportDialog is the current
		/// dialog or a TutorialScreen is on the stack; then it does nothing.
		/// </summary>
		public override void PauseRide()
		{
			if (CurrentDialog is StartOverOrTeleportDialog)
			{
				return;
			}

			if (Screens.GetScreen<TutorialScreen>() != null)
			{
				return;
			}

			OpenMenu();
		}

		#region Components

		/// <summary>
		/// Choosing a rider closes the finder, closes the menu unless the ride is paused, then
		/// skips to that rider. Cancelling only closes the menu on the same terms. MenuScreen is
		/// read when the callback runs, so a menu closed meanwhile is skipped.
		/// </summary>
		private void OpenFindRiderScreen()
		{
			var screen = UitkScreensManager.Instance.InstantiateScreen<FindRiderScreen>();
			screen.Init(Controller.GetRidersList, id =>
				{
					screen.Close();
					MenuScreen?.CloseIfNotPaused();
					Controller.SkipToRider(id);
				},
				() => { MenuScreen?.CloseIfNotPaused(); });
			Screens.Push(screen);
		}

		#endregion

		public void BringToFront()
		{
			Screens.PopTo(this);
		}

		/// <summary>
		/// After the base class hides or shows the UI, rider titles are forced off while hidden and
		/// handed null when shown. The map controller wins; the AR controller is used only when
		/// there is no map controller.
		/// </summary>
		public override void SetHideUI(bool hide)
		{
			base.SetHideUI(hide);
			if (Controller.MapController != null)
			{
				Controller.MapController.ForceUpdateRiderTitles(hide ? false : null);
			}
			else
			{
				Controller.ARController?.ForceUpdateRiderTitles(hide ? false : null);
			}
		}

		/// <summary>
		/// The stored visibility is passed as the hide flag, so it flips: a stored true (visible)
		/// becomes OnSetHideUI(true), which stores false and hides the UI. The menu toggle, if the
		/// menu was ever opened, is set to the same value.
		/// </summary>
		public void CompAppToggleHideUI()
		{
			var isUiVisible = customizationManager.GetJustRideUIVisibility();
			OnSetHideUI(isUiVisible);
			menuSetHideInterfaceToggle?.Invoke(isUiVisible);
		}

		/// <summary>
		/// A feature flag decides which of two controller components is added to this GameObject.
		/// The one instance is stored as both Controller and baseController, so both component
		/// types must implement IRouteTrainingScreenController, or the cast throws.
		/// </summary>
		protected override UitkScreenController CreateController()
		{
			Sydenor.UI.Training.BaseTrainingScreenController script =
				Caliburn.Micro.IoC.Get<IFeatureFlagManager>().GetBool(FeatureFlag.OrchestratedTrainingScreen)
					? gameObject.AddComponent<Sydenor.UI.Training.OrchestratedRouteTrainingScreenController>()
					: gameObject.AddComponent<Sydenor.UI.Training.RouteTrainingScreenController>();
			Controller = (Sydenor.UI.Training.IRouteTrainingScreenController)script;
			baseController = script;
			return baseController;
		}

		/// <summary>
		/// Built once per menu instance in OpenMenu. Values given to the constructors, such as
		/// PacePartnerEditAllowed, IsClassicRide, the view mode and IsPrepared, are fixed at that
		/// moment, while the lambdas read state each time they run.
		/// </summary>
		private TrainingMenuScreenContext CreateMenuScreenContext()
		{
			return new TrainingMenuScreenContext()
			{
				SensorsButton = new TrainingMenuScreenContextButton(
					true,
					() => Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen(true))),
				SettingsButton = new TrainingMenuScreenContextButton(
					true,
					() => OpenSettingsScreen(Controller.Training.MainRider.RealityLevelModified)),
				CustomizeButton = new TrainingMenuScreenContextButton(
					true,
					() => OpenCustomizeScreen(Controller.RideScreenVariant, this)),
				EditPacePartners = new TrainingMenuScreenContextButton(Controller.PacePartnerEditAllowed,
					ShowRidePartnersScreen)
				{
					ShowNewIndicator = () => Controller.ShouldShowPacePartnerEditNewIndicator,
				},
				FindRiderButton = new TrainingMenuScreenContextButton(
					Controller.IsClassicRide,
					OpenFindRiderScreen),
				HideInterfaceToggle = new TrainingMenuScreenContextToggleButton(Controller.IsClassicRide)
				{
					SetValue = OnSetHideUI,
					GetValue = () =>
					{
						// The toggle reads as hidden only when the screen's uiHidden flag is set
						// and the stored visibility is false.
						var isUiVisible = customizationManager.GetJustRideUIVisibility();
						return uiHidden && !isUiVisible;
					},
				},
				MapViewKeepNorthUpToggle = new TrainingMenuScreenContextToggleButton(
					Controller.ViewMode == Sydenor.UI.Training.TrainingViewMode.Map)
				{
					SetValue = keepNorth =>
					{
						// The delegate returns false when the value is already keepNorth and
						// returns true only after changing it.
						userSettingsManager.SaveRemoteSettingsIf(s => 
						{
							if (s.MapViewKeepNorthUp == keepNorth)
							{
								return false;
							}
							s.MapViewKeepNorthUp = keepNorth;
							return true;
						});
					},
					GetValue = () =>
					{
						return userSettingsManager.GetRemoteSettings().MapViewKeepNorthUp;
					}
				},
				PauseButton = new TrainingMenuScreenContextButton(
					!Controller.Training.IsPrepared && !Controller.IsCompetitiveMode,
					() => Controller.PauseTraining()),
				ResumeButton = new TrainingMenuScreenContextButton(
					true,
					() => Controller.ResumeTraining()),
				EndButton = new TrainingMenuScreenContextButton(
					true,
					() => Controller.EndRide())
				{
					OverrideText = Controller.IsCompetitiveMode
						? Controller.IsGroupRide
							? I18n.Training.Get("endGroupRideButton")
							: I18n.Training.Get("endRaceButton")
						: I18n.Training.Get("endTheRideButton"),
				},
			};
		}

		#region Load views

		/// <summary>
		/// Every element is fetched with AssertQ by name, so the layout must contain each one.
		/// Controller is already read here, for ChangeMainRiderPosition, PauseTraining and other
		/// handlers.
		/// </summary>
		protected override void LoadViews()
		{
			base.LoadViews();

			controlButtons = root.AssertQ("ControlButtons");
			menuButton = root.AssertQ<Button>("MenuButton");
			menuButtonNewIndicator = menuButton.AssertQ("NewIndicator");

			// Time widget
			trainingTimeWidget = new TimeWidget(root.AssertQ("TimeWidget"));
			// Main widget
			mainWidget = new MainWidget(root.AssertQ("MainWidget"), mainWidgetIndicators);
			// Route Profile
			profileWidget = new RouteProfileWidget(root.AssertQ("RouteProfileWidget"),
				Controller.ChangeMainRiderPosition);
			// Climb widget
			climbWidget = new ClimbWidget(root.AssertQ("ClimbWidget"));
			// Career widget
			careerWidget = new CareerWidget(root.AssertQ("CareerWidget"));
			// Nearby riders widget
			ridersWidget = new NearbyRidersWidget(root.AssertQ("NearbyRidersWidget"));
			// Kudos button
			kudosButton = new KudosSimpleButtonWidget(root.AssertQ("KudosSimpleButtonWidget"));
			// Route segment widget
			routeSegmentWidget = new RouteSegmentWidget(root.AssertQ("RouteSegmentWidget"));
			// Route segment banner widget
			routeSegmentBannerWidget = new RouteSegmentBannerWidget(root.AssertQ("RouteSegmentBannerWidget"));
			// Route climb widget
			routeClimbWidget = new RouteClimbWidget(root.AssertQ("RouteClimbWidget"));
			// Route climb banner widget
			routeClimbBannerWidget = new RouteClimbBannerWidget(root.AssertQ("RouteClimbBannerWidget"));
			// Braking widget
			brakingWidget = new BrakingWidget(root.AssertQ("BrakingWidget"));
			// Count down widget
			countDownWidget = new CountDownWidget(root.AssertQ("CountDownWidget"), mustShowBackground: false);
			// Finished pop-up
			finishedPopUp = new FinishedPopUp(root.AssertQ("FinishedPopUp"));
			// Ride alert
			rideAlert = new RideAlertWidget(root.AssertQ("RideAlertWidget"));
			// Shifting widget
			shiftingWidget = new ShiftingWidget(root.AssertQ("ShiftingWidget"));
			// Free tier widget
			freeTierWidget = new FreeTierWidget(root.AssertQ("FreeTierWidget"));
			// Drafting widget
			draftingWidget = new DraftingWidget(root.AssertQ("DraftingWidget"));
			// Lap result widget
			lapResultWidget = new LapResultWidget(root.AssertQ("LapResultWidget"));
			lapButton = new LapButtonWidget(root.AssertQ("LapButtonWidget"));
			instructionWidget = new InRideInstructionWidget(root.AssertQ("InstructionWidget"));
			magnetWidget = new MagnetWidget(root.AssertQ("MagnetWidget"));
			pauseButtonWidget = new PauseButtonWidget(root.AssertQ("PauseButtonWidget"));
			shiftingControlWidget = new ShiftingControlWidget(root.AssertQ("ShiftingButtons"));
			mainRiderBannedWidget = root.AssertQ("LiveAntiCheatMainRiderBannedWidget");
			background = root.AssertQ("ScreenBackground");
			// The credits widget also gets the data attribution element, the same element the next
			// line wraps in its own widget.
			belsadexCreditsWidget = new BelsadexCreditsWidget(root.AssertQ("BelsadexCreditsWidget"), root.AssertQ("BelsadexDataAttributionWidget"));
			belsadexDataAttributionWidget = new BelsadexDataAttributionWidget(root.AssertQ("BelsadexDataAttributionWidget"));
			belsadexCreditsSpacer = root.AssertQ("BelsadexCreditsSpacer");
			bottomGradient = root.AssertQ("BottomGradient");
			mapZoomWidget = new MapZoomWidget(root.AssertQ("MapZoomWidget"));
			rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));
			rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));

			// The route climb widget takes its detail range from the climb widget's last distance
			// range, read each time the delegate is called.
			routeClimbWidget.ProfileDetailRange = () => climbWidget.LastDistanceRange;
			// These callbacks keep the overlays apart. A visible climb widget suppresses chat. A
			// visible segment widget suppresses chat and climbs, and climbs also stay suppressed
			// while chat is open. A visible chat suppresses the segment widget and the climbs, and
			// sets the chat button state. A visible segment banner suppresses the climb banner.
			routeClimbWidget.WidgetVisibilityChanged = (visible =>
			{
				rideChatWidget.SuppressWidget = visible;
			});
			routeSegmentWidget.WidgetVisibilityChanged = (visible =>
			{
				// The non-short-circuit | on two bools gives the same result as ||.
				routeClimbWidget.SuppressWidget = (Controller.RideChatController?.IsRideChatOpen ?? false) | visible;
				rideChatWidget.SuppressWidget = visible;
			});
			rideChatWidget.WidgetVisibilityChanged = (visible =>
			{
				// Example: when chat opens, the segment widget is suppressed; if it is then not
				// actually visible, climbs are suppressed too, otherwise climbs keep their current
				// state.
				routeSegmentWidget.SuppressWidget = visible;
				// hack: Don't suppress climbs if we'll end up with segment banner visible
				if (!routeSegmentWidget.IsActuallyVisible)
				{
					routeClimbWidget.SuppressWidget = visible;
				}
				rideChatButtonWidget.ChangeButtonState(visible);
			});
			routeSegmentBannerWidget.WidgetVisibilityChanged = (visible =>
			{
				routeClimbBannerWidget.SuppressWidget = visible;
			});

			// Explicitly hide the banned widget until it's used
			mainRiderBannedWidget.SetDisplay(false);

			// The countdown and finish pop-up stay hidden until StartCountDown and
			// ShowFinishedPopUp start them.
			countDownWidget.SetDisplay(false);
			finishedPopUp.SetDisplay(false);

			menuButton.Clicked(OpenMenu);
			pauseButtonWidget.OnPauseClicked += Controller.PauseTraining;
			rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;

			// Close removes this subscription.
			InputController.Instance.ChatToggle += rideChatWidget.OnChatToggled;
			shiftingControlWidget.SetActions(Controller.HandleIncrease, Controller.HandleDecrease);
			mapZoomWidget.SetActions(Controller.MapZoomIn, Controller.MapZoomOut);
			// The controller asks the profile widget whether the player position is being dragged
			// through this function.
			Controller.CurrentlyDraggingPlayerPositionFunc = () => profileWidget.DraggingPlayerPosition;
			// Widgets start inactive; Init and SetNewTraining change this later.
			UpdateWidgetVisibility(true);

			// Hide the new PP indicator on training screen start
			menuButtonNewIndicator.SetDisplay(false);
		}

		/// <summary>
		/// After the base update, the menu button gets the ui-hidden class while the UI is hidden
		/// and loses it otherwise.
		/// </summary>
		protected override void UpdateWidgetVisibility(bool inactive)
		{
			base.UpdateWidgetVisibility(inactive);
			menuButton.EnableInClassList("ui-hidden", uiHidden);
		}

		#endregion

		/// <summary>
		/// The menu button is the default focus. Only visible widget roots, plus the menu button
		/// itself, make up the sibling list that the menu button uses for Left and Down. Every
		/// widget in the array, visible or not, then gets nested navigation toward those siblings
		/// in all four directions.
		/// </summary>
		protected override void SetUpNavigation(INavigationSetup navigation)
		{
			navigation.Default = menuButton;

			// Only visible widgets take part in the spatial navigation network.
			UitkTemplateScript[] widgets =
			{
				ridersWidget, profileWidget, kudosButton, lapButton, pauseButtonWidget, rideChatButtonWidget,
				rideChatWidget, shiftingControlWidget, mapZoomWidget, belsadexCreditsWidget, belsadexDataAttributionWidget
			};
			var siblings = widgets.Where(x => IsWidgetVisible(x as ITrainingScreenWidget)).Select(x => x.Root).ToList();
			siblings.Add(menuButton);

			menuButton.Navigation(navigation)
				.Left(siblings)
				.Down(siblings);

			// The banned widget's LinkButton joins the list only while that widget is shown, and
			// it navigates Right and Down to the siblings.
			if (mainRiderBannedWidget.GetDisplay())
			{
				var bannedWidgetButton = mainRiderBannedWidget.AssertQ<Button>("LinkButton");
				siblings.Add(bannedWidgetButton);

				bannedWidgetButton.Navigation(navigation)
					.Right(siblings)
					.Down(siblings);
			}

			foreach (var widget in widgets)
			{
				widget.AutoNestedNavigation(navigation, siblings, siblings, siblings, siblings);
			}
		}

		#region Dialogs

		/// <summary>
		/// Does nothing while the menu button is soft-disabled. An open menu is reused; only a new
		/// one gets its context and hide-toggle hookup and is pushed. In both cases its pause state
		/// is refreshed afterwards.
		/// </summary>
		private void OpenMenu()
		{
			if (!menuButton.IsSoftEnabled())
			{
				return;
			}

			var menuActive = MenuScreen != null;
			var menuScreen = MenuScreen ?? UitkScreensManager.Instance.InstantiateScreen<TrainingMenuScreen>();

			if (!menuActive)
			{
				menuScreen.Init(CreateMenuScreenContext());
				menuSetHideInterfaceToggle = menuScreen.SetHideInterfaceToggle;
			}

			// With an open menu, tutorial screens above the menu are popped; otherwise those above
			// this screen are popped before the new menu goes on top.
			IScreen topScreen = menuActive ? menuScreen : this;
			// Close any open tutorial windows
			Screens.PopAbove(topScreen, x => x is TutorialScreen);
			if (!menuActive)
			{
				Screens.Push(menuScreen);
			}

			if (Controller.IsPaused)
			{
				menuScreen.SetPauseData(Controller.GetPausedStats());
				menuScreen.SetPaused(true);
			}
			else
			{
				menuScreen.SetPaused(false);
			}
		}

		/// <summary>
		/// Only competitive and tutorial rides ask for confirmation; any other ride runs endAction
		/// at once, if it is non-null, and shows no dialog. Competitive mode is checked first, so a
		/// competitive tutorial gets the race or group dialog. Races add a warning text and their
		/// own continue label; group rides keep the general continue label.
		/// </summary>
		public void ShowEndTrainingConfirmationDialog(Action continueAction, Action endAction)
		{
			string title, endButtonLabel;
			string warningText = null;
			string continueButtonText = I18n.General.Get("continueButton");
			if (Controller.IsCompetitiveMode)
			{
				if (Controller.IsGroupRide)
				{
					title = I18n.Training.Get("endGroupRideConfirmationDialogTitle");
					endButtonLabel = I18n.Training.Get("endGroupRideButton");
				}
				else
				{
					title = I18n.Training.Get("endRaceConfirmationDialogTitle");
					warningText = I18n.Get("EndRaceDialogDescription");
					continueButtonText = I18n.Get("EndRaceDialogContinue");
					endButtonLabel = I18n.Training.Get("endRaceButton");
				}
			}
			else if (Controller.TutorialMode)
			{
				title = I18n.Get("TutorialEndDialogTitle");
				continueButtonText = I18n.Get("TutorialEndDialogNo");
				endButtonLabel = I18n.Get("TutorialEndDialogYes");
			}
			else
			{
				if (endAction != null)
				{
					endAction();
				}
				return;
			}

			var dialog = new SimpleUitkDialog(
				title,
				warningText,
				new[]
				{
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
						continueButtonText, continueAction),
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger,
						endButtonLabel, endAction)
				});

			ShowDialog(dialog, false);
		}

		/// <summary>
		/// Without a pedaling checker no dialog appears and neither callback runs.
		/// </summary>
		public void InitContinueFromLastPositionDialog(ITraining training, PedalingChecker pedalingChecker,
			Action onStartOverAction, Action onContinueAction)
		{
			if (pedalingChecker == null)
			{
				return;
			}

			var dialog = new ContinueFromLatestPositionOnRouteDialog(training, pedalingChecker, onStartOverAction,
				onContinueAction);

			ShowDialog(dialog, false);
		}

		/// <summary>
		/// The dialog offers only the exit button, which calls Controller.ForceClose; the Id string
		/// is set on the dialog.
		/// </summary>
		public void ShowEndOnlineRaceConfirmationDialog()
		{
			var dialog = new SimpleUitkDialog(
				I18n.Training.Get("doNotExitRaceTitle"),
				null,
				new[]
				{
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger,
						I18n.Training.Get("exitAnywayButton"), Controller.ForceClose)
				}) { Id = "doNotExitRaceTitle" };

			ShowDialog(dialog, false);
		}

		/// <summary>
		/// The later button has no action; only the update button calls Controller.UpdateApp.
		/// </summary>
		public void ShowUpdateRequiredDialog()
		{
			var dialog = new SimpleUitkDialog(
				I18n.General.Get("updateRequiredDialogTitle"),
				null,
				new[]
				{
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
						I18n.General.Get("laterButton")),
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight,
						I18n.General.Get("updateButton"), Controller.UpdateApp)
				});

			ShowDialog(dialog, true);
		}

		/// <summary>
		/// The highlighted button is the one that keeps the rider in place and runs cancelAction;
		/// moving anyway runs confirmAction.
		/// </summary>
		public void ShowTeleportConfirmationDialog(Action confirmAction, Action cancelAction)
		{
			var dialog = new SimpleUitkDialog(
				I18n.Get("TeleportConfirmationDialogTitleLabel"),
				I18n.Get("TeleportConfirmationDialogDescription"),
				new[]
				{
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Highlight,
						I18n.Get("TeleportConfirmationDialogDontMoveButton"), cancelAction),
					new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
						I18n.Get("TeleportConfirmationDialogMoveAnywayButton"), confirmAction)
				});

			ShowDialog(dialog, false);
		}

		public void ShowRideAlert(RideAlertData data)
		{
			rideAlert.PushAlert(data);
		}

		/// <summary>
		/// Chat state is saved for HideWarmUp to restore. Climbs are suppressed whenever chat can
		/// be shown. RealityLevelModified is read once here, so settings opened from the warm-up
		/// get the value from when it started. Non-event warm-ups start the training through the
		/// controller; event warm-ups get a seconds-to-start getter instead of a start action.
		/// </summary>
		public void ShowWarmUp(RouteTraining training, WarmupTraining warmup, bool isEvent)
		{
			rideChatWidget.SaveState();
			if (rideChatWidget.CanShowRideChat)
			{
				routeClimbWidget.SuppressWidget = true;
			}
			var unchanged = Controller.Training.MainRider.RealityLevelModified;

			if (!isEvent)
			{
				var screen = UitkScreensManager.Instance.InstantiateScreen<WarmUpOverlayScreen>();
				screen.Init(training, warmup, () => Controller.StartTraining(), Controller.EndRide,
					() => OpenSettingsScreen(unchanged), this, Controller.HandleIncrease, Controller.HandleDecrease,
					Controller.RideChatController, userSettingsManager, Controller.TutorialMode);
				Screens.Push(screen);
			}
			else
			{
				var screen = UitkScreensManager.Instance.InstantiateScreen<RaceWarmUpOverlayScreen>();
				screen.Init(training, warmup, Controller.EndRide, () => Controller.SecondsToStart, 
					() => OpenSettingsScreen(unchanged), this, Controller.HandleIncrease, Controller.HandleDecrease,
					Controller.RideChatController, userSettingsManager, Controller.TutorialMode);
				Screens.Push(screen);
			}
		}

		/// <summary>
		/// Restores the chat state, then works out climb suppression again: climbs stay suppressed
		/// if chat can show and is open, or if the segment widget is actually visible. A warm-up
		/// overlay is closed only if one is found on the stack.
		/// </summary>
		public void HideWarmUp()
		{
			rideChatWidget.LoadState();
			var leadingOverlaySuppressed =
				(rideChatWidget.CanShowRideChat && (Controller.RideChatController?.IsRideChatOpen ?? false))
				|| (routeSegmentWidget?.IsActuallyVisible ?? false);
			routeClimbWidget.SuppressWidget = leadingOverlaySuppressed;
			var warmUpScreen = Screens.GetScreen<BaseWarmUpOverlayScreen>();
			if (warmUpScreen != null)
			{
				warmUpScreen.Close();
			}
		}

		/// <summary>
		/// Removes the input handlers added in Init and LoadViews before the base close. The chat
		/// widget is disposed only for a real screen, not for a mock; the hide-interface handler is
		/// removed in OnDisable.
		/// </summary>
		public override void Close()
		{
			InputController.Instance.ChatToggle -= rideChatWidget.OnChatToggled;
			InputController.Instance.Play -= Controller.ToggleResumePlay;
			InputController.Instance.Increase -= Controller.HandleIncrease;
			InputController.Instance.Decrease -= Controller.HandleDecrease;
			base.Close();
			if (!mockMode)
			{
				rideChatWidget.Dispose();
			}
		}

		/// <summary>
		/// Chat is disposed and closed first. The race cooldown is used only when the ride is a
		/// race and the main rider is at the finish. It shows the current results and, through the
		/// subscription, each later update. Any other case gets the plain cooldown overlay.
		/// </summary>
		public void ShowCooldown(CooldownTraining cooldown, EventFinishController eventFinishController, bool isRace)
		{
			rideChatWidget.DisposeAndClose();
			if (Controller.Training.MainRider.IsAtFinish && isRace)
			{
				var raceCooldownScreen = UitkScreensManager.Instance.InstantiateScreen<RaceCoolDownOverlayScreen>();
				raceCooldownScreen.Init(cooldown, Controller.EndRide, Controller.HandleIncrease, Controller.HandleDecrease,
					Controller.RideChatController, userSettingsManager, Controller.TutorialMode);
				raceCooldownScreen.SetResults(eventFinishController.EventFinishResults, eventFinishController.CurrentUserEventFinishResult);
				eventFinishController.OnEventFinishUpdateAction += (all, user) =>
					raceCooldownScreen.SetResults(all, user);
				Screens.Push(raceCooldownScreen);
			}
			else
			{
				var screen = UitkScreensManager.Instance.InstantiateScreen<CoolDownOverlayScreen>();
				screen.Init(cooldown, Controller.EndRide, Controller.HandleIncrease, Controller.HandleDecrease,
					Controller.RideChatController, userSettingsManager, Controller.TutorialMode);
				Screens.Push(screen);
			}
		}

		/// <summary>
		/// Closes a CoolDownOverlayScreen found on the stack, if there is one.
		/// </summary>
		public void HideCooldown()
		{
			var coolDownScreen = Screens.GetScreen<CoolDownOverlayScreen>();
			if (coolDownScreen != null)
			{
				coolDownScreen.Close();
			}
		}

		/// <summary>
		/// Widgets are marked inactive first; Update hides the control buttons for as long as the
		/// countdown runs.
		/// </summary>
		public override void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null)
		{
			UpdateWidgetVisibility(true);
			countDownWidget.Start(training, newCountDown, onCountDownUpdateFunc);
		}

		/// <summary>
		/// The tutorial gets a chance to quit before the finish pop-up starts, and the widgets are
		/// then marked inactive.
		/// </summary>
		public override void ShowFinishedPopUp(Func<Task> finishedAction = null)
		{
			tutorialScreen?.TryQuitOnEndRide();
			finishedPopUp.Start(finishedAction);
			UpdateWidgetVisibility(true);
		}

		/// <summary>
		/// Pushes a second RouteTrainingScreen as a mock, puts it in mock mode and destroys its
		/// controller at once. Its displayed widgets, except the instruction widget, go to the
		/// customization screen. On close the mock is closed, and a given active screen refreshes
		/// its visibility and tells its customizable-affected widgets to update.
		/// </summary>
		public static void OpenCustomizeScreen(RideScreenVariant variant = RideScreenVariant.Route, RouteTrainingScreen activeTrainingScreen = null)
		{
			// Instantiate route training screen
			var mockedTraningScreen = UitkScreensManager.Instance.InstantiateScreen<RouteTrainingScreen>();
			// Push screen
			mockedTraningScreen.name += "(Customization mock)";
			Screens.Push(mockedTraningScreen);
			// Destroy controller
			mockedTraningScreen.InitMockMode(variant);
			DestroyImmediate(mockedTraningScreen.BaseController);

			// Instantiate and init customization screen
			var customizationScreen = UitkScreensManager.Instance.InstantiateScreen<CustomizationScreen>();
			// The filter runs after InitMockMode, so it sees the visibility set up by MockInit and
			// UpdateWidgetVisibility(false).
			var widgets = mockedTraningScreen.Widgets.OfType<UitkTemplateScript>().Where(x => x.GetDisplay() && x is not InRideInstructionWidget).ToList();
			customizationScreen.SetWidgets(variant, widgets);
			customizationScreen.OnClose = () =>
			{
				mockedTraningScreen.Close();
				if (activeTrainingScreen == null) return;
				activeTrainingScreen.UpdateWidgetVisibility(activeTrainingScreen.TrainingUiInactive);
				activeTrainingScreen.Widgets.OfType<ICustomizableAffected>().ToList().ForEach(w => w.OnCustomizeUpdate());
			};
			// Each visibility change in the customization screen runs the mock's widget visibility
			// update again with its current inactive state.
			customizationScreen.OnWidgetVisibilityUpdate = () => mockedTraningScreen.UpdateWidgetVisibility(mockedTraningScreen.TrainingUiInactive);
			
			// Push customization screen
			Screens.Push(customizationScreen);
		}

		/// <summary>
		/// Opens the partner management screen for the current route with the controller's pace
		/// partner manager, marked as opened from the ride menu.
		/// </summary>
		public void ShowRidePartnersScreen()
		{
			var screen = Screens.Create<RidePartnerManagementScreen>();
			screen.Init(Controller.Training.RouteId, true, Controller.PacePartnerManager);
			screen.OpenedFromRideMenu();
			Screens.Push(screen);
		}

		/// <summary>
		/// Every choice made on the recommendation screen closes it first, through the local Do,
		/// and then runs the matching controller action.
		/// </summary>
		public void ShowRideNextScreen(RideNextRecommendationViewModel data)
		{
			RideNextScreen rideNextScreen = UitkScreensManager.Instance.InstantiateScreen<RideNextScreen>();
			rideNextScreen.Init(data, false);

			void Do(Action action)
			{
				rideNextScreen.Close();
				action();
			}

			rideNextScreen.OnEnd += () => Do(Controller.Close);
			rideNextScreen.OnRideAgain += () => Do(Controller.RideRouteAgain);
			rideNextScreen.OnRideRoute += id => Do(() => Controller.RideNextRoute(id));
			rideNextScreen.OnRideWorkout += (workoutId, routeId) =>
				Do(() => Controller.RideNextWorkout(workoutId, routeId));

			Screens.Push(rideNextScreen);
		}

		#endregion

		public override void HandleUserBanned(string userName, bool isMainRider)
		{
			if (isMainRider)
			{
				ShowMainRiderBannedWidget();
			}
			else
			{
				// Other riders are reported in a toast with their username.
				ShowRiderBannedToast(userName);
			}
		}

		/// <summary>
		/// The banned widget replaces the nearby riders widget and links to the controller's
		/// banned-user page. Ride chat is turned off, and ReScan follows the display change;
		/// SetUpNavigation adds the LinkButton only while this widget is shown.
		/// </summary>
		private void ShowMainRiderBannedWidget()
		{
			// Hide the nearby riders widget and show the banned widget instead.
			ridersWidget.SetDisplay(false);
			mainRiderBannedWidget.AssertQ<Button>("LinkButton").Clicked(Controller.OpenUserBannedLink);
			mainRiderBannedWidget.SetDisplay(true);
			// Ride Chat is not available while banned.
			rideChatWidget.CanShowRideChat = false;
			rideChatButtonWidget.ForceDisableChat();
			ReScan();
		}

		/// <summary>
		/// Sets mockMode before the caller destroys the controller, so Update and Close skip their
		/// controller-only steps. It then calls MockInit on each ICustomizableMock widget and makes
		/// a climb reload refresh the lap and pause buttons. The camera button, info label and
		/// instruction widget are hidden; the ?. lookups tolerate missing elements.
		/// </summary>
		private void InitMockMode(RideScreenVariant variant)
		{
			mockMode = true;
			root.AssertQ("ScreenBackground").AddToClassList("background-image");
			Widgets.OfType<ICustomizableMock>().ForEach(x => x.MockInit(variant));
			climbWidget.OnCustomizeReload += () => {
				((ICustomizableAffected)lapButton).OnCustomizeUpdate();
			};
			climbWidget.OnCustomizeReload += () => {
				((ICustomizableAffected)pauseButtonWidget).OnCustomizeUpdate();
			};
			UpdateWidgetVisibility(false);

			TryHideMockWidget(root.Q("ControlButtons")?.Q<Button>("CameraButton"));
			TryHideMockWidget(root.Q("ControlButtons")?.Q("InfoLabel"));
			TryHideMockWidget(instructionWidget.Root);
		}

		/// <summary>
		/// Stores visibility as the opposite of hide, then applies it: hide true stores false and
		/// hides the UI.
		/// </summary>
		private void OnSetHideUI(bool hide)
		{
			customizationManager.SetJustRideUIVisibility(hide == false);
			SetHideUI(hide);
		}

		/// <summary>
		/// A null scenario starts no tutorial. Otherwise the tutorial screen gets the controller,
		/// the scenario and Controller.Close, and is pushed above this screen.
		/// </summary>
		private void InitTutorial(RideTutorialScenario scenario)
		{
			if (scenario == null)
			{
				return;
			}

			tutorialScreen = UitkScreensManager.Instance.InstantiateScreen<TutorialScreen>();
			tutorialScreen.Init(Controller, scenario, Controller.Close);

			Screens.Push(tutorialScreen);
		}
	}
}
