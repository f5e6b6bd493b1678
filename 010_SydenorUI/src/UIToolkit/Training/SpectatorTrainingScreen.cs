/*
 * Runs the spectator view of a ride: LoadViews builds every widget from the screen's elements,
 * Init binds them to the route, the rider update resolver and ride chat, and FollowRider hands the
 * watched rider to each widget. The controller behind the screen is picked at creation by a
 * feature flag and kept twice, once as the spectator interface and once as the base controller.
 * The menu opens from the menu button, from PauseRide and from Escape, unless chat is open, in
 * which case Escape only closes chat. Init reads Controller and the widget fields, so
 * CreateController and LoadViews must both have run before it.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Career;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Network;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Spectator;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training.Climb;
using Sydenor.UI.UIToolkit.Training.CountDown;
using Sydenor.UI.UIToolkit.Training.DetailedRiders;
using Sydenor.UI.UIToolkit.Training.FindRider;
using Sydenor.UI.UIToolkit.Training.Follow;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Menu;
using Sydenor.UI.UIToolkit.Training.NearbyRiders;
using Sydenor.UI.UIToolkit.Training.Profile;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.UI.UIToolkit.Training.Time;
using Sydenor.UI.UIToolkit.Settings;
using Sydenor.Backend.Event.Model;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training
{
    public class SpectatorTrainingScreen : TrainingScreen
    {
        /// <summary>
        /// Same object as baseController, typed as the spectator interface; it is assigned only in
        /// CreateController.
        /// </summary>
        private ISpectatorScreenController Controller { get; set; }

        /// <summary>
        /// Set in the Unity inspector and handed to MainWidget when LoadViews builds it.
        /// </summary>
        [SerializeField]
        MainWidgetIndicators mainWidgetIndicators;

        /// <summary>
        /// Any of these fields whose type is both an ITrainingScreenWidget and a UitkTemplateScript
        /// is collected by reflection in TrainingScreen.Widgets, so a new widget field of that kind
        /// joins the hide-UI and inactive class handling without further code.
        /// </summary>
        Button menuButton;
        MainWidget mainWidget;
        TimeWidget trainingTimeWidget;
        RouteProfileWidget profileWidget;
        ClimbWidget climbWidget;
        NearbyRidersWidget ridersWidget;
        CountDownWidget countDownWidget;
        FollowedRiderWidget followWidget;
        DetailedRidersWidget detailedRidersWidget;
        RideChatButtonWidget rideChatButtonWidget;
        RideChatWidget rideChatWidget;
        RideChatController rideChatController;
        VisualElement detailedRidersWidgetSpacer;

        public override string AnalyticName => "spectator-training";

        protected override void Awake()
        {
            base.Awake();
            KeepActive = true;
        }

        /// <summary>
        /// The settings are stored so that OpenSettingsScreen in the base class has them. The call
        /// ends by marking all widgets inactive, and they stay that way until the first FollowRider
        /// call.
        /// </summary>
        public void Init(TrainingScreenSettings settings, RidersUpdateResolver updateResolver, NetworkControllerWatch networkController,
            CareerManager careerManager, EventFinish eventFinish, IRideScreenCustomizationManager customizationManager,
            IUserSettingsManager userSettingsManager, RideChatController chatController)
        {
            trainingScreenSettings = settings;
            rideChatController = chatController;

            mainWidget.Init(Controller.MainWidgetScreenVariant, settings.Route);
            climbWidget.Init(Controller.MainWidgetScreenVariant, settings.Route);

            // Any event data counts as an event, but a leader id exists only for group rides. For
            // example, other event data gives isEvent true and leaderId null.
            var isEvent = (settings.EventData != null);
            var leaderId = (settings.EventData as EventGroupRideDetail)?.LeaderId;

            profileWidget.Init(settings.Route, updateResolver, false, null, null, leaderId);
            ridersWidget.Init(Controller.NearbyRidersWidgetScreenVariant, updateResolver, settings.Friends, isEvent, leaderId, Controller.IsOnlineRace);

            detailedRidersWidget.Init(customizationManager, Controller.RideScreenVariant, updateResolver, networkController, careerManager, eventFinish, settings.Friends, isEvent, leaderId);

            // In an online race the time widget reads its time through the delegate from
            // Controller.OnlineRaceTime on each read; otherwise it is hidden and left
            // uninitialised.
            if (Controller.IsOnlineRace)
            {
                trainingTimeWidget.Init(settings, alternativeTimeSource: () => Controller.OnlineRaceTime);
            }
            else
            {
                trainingTimeWidget.SetDisplay(false);
            }

            rideChatButtonWidget.InitForRoute(userSettingsManager, false);
            rideChatWidget.InitForRoute(rideChatController, userSettingsManager, true);
            // The chat widget reports its unread count into the chat button, so the button's badge
            // needs no reference to the chat controller.
            rideChatWidget.SetUnreadMessageCountAction(rideChatButtonWidget.UpdateUnreadCount);

            UpdateWidgetVisibility(true);
        }

        /// <summary>
        /// Pushes the same rider to six widgets, then clears the inactive state that Init set, so
        /// widgets become interactive once a rider is being followed.
        /// </summary>
        public void FollowRider(SydenorRider riderToSet)
        {
            profileWidget.SetRider(riderToSet);
            mainWidget.SetRider(riderToSet);
            climbWidget.SetRider(riderToSet);
            ridersWidget.SetRider(riderToSet);
            followWidget.SetRider(riderToSet);
            detailedRidersWidget.SetRider(riderToSet);
            UpdateWidgetVisibility(false);
        }

        /// <summary>
        /// A spectator never owns a training, so new trainings are ignored.
        /// </summary>
        public override void SetNewTraining(IRealRiderTraining<BaseRouteRider> training)
        {
            // do nothing;
        }

        /// <summary>
        /// Pausing has no meaning while watching, so it only opens the menu.
        /// </summary>
        public override void PauseRide()
        {
            OpenMenu();
        }

        public override void SetHideUI(bool hide)
        {
            base.SetHideUI(hide);

            // Hiding passes false and showing passes null; with no AR controller the
            // null-conditional skips the call.
            Controller.ARController?.ForceUpdateRiderTitles(!hide ? null : false);
        }

        /// <summary>
        /// The property pattern is false for a null chat controller, so without chat Escape always
        /// goes to the menu.
        /// </summary>
        public override void OnEscape()
        {
            if (rideChatController is {IsRideChatOpen: true})
            {
                rideChatWidget.OnChatToggled();
                return;
            }

            OpenMenu();
        }

        /// <summary>
        /// Both component types are cast to ISpectatorScreenController, so whichever the flag
        /// selects must implement it or the cast throws InvalidCastException.
        /// </summary>
        protected override UitkScreenController CreateController()
        {
            var isOrchestratorEnabled = IoC.Get<IFeatureFlagManager>().GetBool(FeatureFlag.NewSpectatorUITemporaryViaOrchestrator);
            var controller = isOrchestratorEnabled
                ? gameObject.AddComponent<OrchestratedSpectatorScreenController>()
                : (BaseTrainingScreenController)gameObject.AddComponent<SpectatorScreenController>();
            Controller = (ISpectatorScreenController)controller;
            baseController = controller;
            return baseController;
        }

        /// <summary>
        /// Null when no menu screen is on the stack; OpenMenu and the find-rider close callback
        /// both rely on that.
        /// </summary>
        TrainingMenuScreen MenuScreen => UIController.Instance.ScreenStack.GetScreen<TrainingMenuScreen>();

        /// <summary>
        /// The lambdas capture this screen, so each toggle reads and writes live controller and
        /// widget state whenever the menu asks, not a snapshot taken at creation.
        /// </summary>
        TrainingMenuScreenContext CreateMenuScreenContext()
        {
            return new TrainingMenuScreenContext
            {
                SettingsButton = new TrainingMenuScreenContextButton(true, () => OpenSettingsScreen()),
                FindRiderButton = new TrainingMenuScreenContextButton(true, OpenFindRiderScreen),
                FollowFirstRiderToggle = new TrainingMenuScreenContextToggleButton(true)
                {
                    SetValue = val => Controller.FollowLeader = val,
                    GetValue = () => Controller.FollowLeader
                },
                DetailedStatsToggle = new TrainingMenuScreenContextToggleButton(true)
                {
                    SetValue = val =>
                    {
                        // The detailed and nearby rider lists are swapped rather than stacked, and
                        // the spacer class tracks the detailed widget so the layout leaves room
                        // for it.
                        detailedRidersWidget.SetDisplay(val);
                        ridersWidget.SetDisplay(!val);
                        detailedRidersWidgetSpacer.EnableInClassList("detailed-widget-active", val);
                    },
                    GetValue = () => detailedRidersWidget.GetDisplay()
                },
                EndButton = new TrainingMenuScreenContextButton(true, Controller.Close) { OverrideText =  I18n.Get("RideScreenMenuEndSpectator") }
            };
        }

        /// <summary>
        /// Each AssertQ lookup expects an element with that name in the screen's template. The
        /// ChatToggle subscription made here is removed in Close.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();

            menuButton = root.AssertQ<Button>("MenuButton");
            trainingTimeWidget = new TimeWidget(root.AssertQ("TimeWidget"));
            mainWidget = new MainWidget(root.AssertQ("MainWidget"), mainWidgetIndicators);
            profileWidget = new RouteProfileWidget(root.AssertQ("RouteProfileWidget"), null, RiderSelected);
            climbWidget = new ClimbWidget(root.AssertQ("ClimbWidget"));
            ridersWidget = new NearbyRidersWidget(root.AssertQ("NearbyRidersWidget"), RiderSelected);
            countDownWidget = new CountDownWidget(root.AssertQ("CountDownWidget"));
            followWidget = new FollowedRiderWidget(root.AssertQ("FollowedRiderWidget"));

            detailedRidersWidget = new DetailedRidersWidget(root.AssertQ("DetailedRidersWidget"), RiderSelected);
            // The spacer is found by class name, not by element name.
            detailedRidersWidgetSpacer = root.AssertQ(null, "detailed-rider-widget-spacer");

            rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));
            rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));

            countDownWidget.SetDisplay(false);
            detailedRidersWidget.SetDisplay(false);
            detailedRidersWidgetSpacer.RemoveFromClassList("detailed-widget-active");

            menuButton.Clicked(OpenMenu);
            rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;
            var input = InputController.Instance;
            input.ChatToggle += rideChatWidget.OnChatToggled;

            rideChatWidget.WidgetVisibilityChanged = visible => { rideChatButtonWidget.ChangeButtonState(visible); };

            // The early return keeps the local function below from being read as a statement that
            // runs.
            return;

            // Local methods
            void RiderSelected(int id) => Controller.FollowRider(id);
        }

        /// <summary>
        /// Only visible widgets join the list, and the menu button is always added. For example,
        /// with the UI hidden the list holds just the menu button, so navigation in every direction
        /// from any widget leads there.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = menuButton;

            var allWidgets = new UitkTemplateScript[] { ridersWidget, profileWidget, detailedRidersWidget };

            var list = allWidgets
                .Where(x => IsWidgetVisible(x as ITrainingScreenWidget))
                .Select(x => x.Root)
                .ToList();

            list.Add(menuButton);

            menuButton.Navigation(navigation).Left(list).Down(list);

            foreach (var widget in allWidgets)
            {
                widget.AutoNestedNavigation(navigation, list, list, list, list);
            }
        }

        /// <summary>
        /// A soft-disabled menu button also blocks Escape and pause from opening the menu. An
        /// existing menu screen is re-initialised with a fresh context but pushed only when newly
        /// created, so the stack never holds it twice.
        /// </summary>
        void OpenMenu()
        {
            if (!menuButton.IsSoftEnabled())
                return;

            TrainingMenuScreen screen = MenuScreen;
            var exist = screen != null;
            if (screen == null)
                screen = UitkScreensManager.Instance.InstantiateScreen<TrainingMenuScreen>();
            screen.Init(CreateMenuScreenContext());
            if (!exist)
                Screens.Push(screen);
        }

        /// <summary>
        /// Widgets select riders by int id, while this screen selects them by string id; both end
        /// in Controller.FollowRider. The third callback closes the menu unless it is paused.
        /// </summary>
        void OpenFindRiderScreen()
        {
            FindRiderScreen screen = UitkScreensManager.Instance.InstantiateScreen<FindRiderScreen>();

            screen.Init(Controller.GetRidersList, SydenorRiderIdSelected, () => MenuScreen?.CloseIfNotPaused());
            Screens.Push(screen);
            return;

            // Local methods
            void SydenorRiderIdSelected(string id) => Controller.FollowRider(id);
        }

        /// <summary>
        /// Spectators have no countdown of their own, so the request is ignored.
        /// </summary>
        public override void StartCountDown(ITraining training, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null)
        {
            // do nothing
        }

        /// <summary>
        /// The dialog Id acts as a marker. A repeated show is ignored, and a hide closes only this
        /// dialog and leaves any other current dialog alone.
        /// </summary>
        public void HandleNoRiderDialog(bool show)
        {
            if (!show)
            {
                if (CurrentDialog?.Id == "spectatorNoRiderDialogTitle")
                    HideCurrentDialog();
                return;
            }

            if (CurrentDialog?.Id == "spectatorNoRiderDialogTitle")
                return;

            SimpleUitkDialog dialog = new SimpleUitkDialog(I18n.Training.Get("spectatorNoRiderDialogTitle"),
                null, new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Other.Get("menuQuit"), Controller.Close));
            dialog.Id = "spectatorNoRiderDialogTitle";

            ShowDialog(dialog, false);
        }

        /// <summary>
        /// The toast is shown whether or not the banned user is the main rider.
        /// </summary>
        public override void HandleUserBanned(string userName, bool isMainRider)
        {
            ShowRiderBannedToast(userName);
        }

        /// <summary>
        /// base.Close raises OnTrainingScreenClosed before chat teardown. The chat widget is
        /// disposed only outside mock mode, but the input unsubscription always runs to match the
        /// one in LoadViews.
        /// </summary>
        public override void Close()
        {
            base.Close();
            
            if(!mockMode)
                rideChatWidget.Dispose();

            var input = InputController.Instance;
            input.ChatToggle -= rideChatWidget.OnChatToggled;
        }
    }
}
