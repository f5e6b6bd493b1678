/*
 * Shows a warm-up overlay over a route training before it starts. LoadViews binds the labels and
 * buttons and schedules a one-second tick, Init then hands over the trainings and callbacks, and
 * each tick refreshes the rider count, the warm-up time and the shifting buttons. LoadViews also
 * creates the ride chat widgets and takes over the global chat-toggle input, and Close saves chat
 * state and gives that input back. Escape closes an open chat first and otherwise leaves through
 * the leave callback. Subclasses call the protected Init and extend UpdateUI and navigation.
 */
using System;
using System.Linq;
using PeldaRia.Utils.Formatters;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.Social.Training.RideChat;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device.Cycling;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.UI.Training.Shifting;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WarmUp
{
    public abstract class BaseWarmUpOverlayScreen
        : OverlayScreenWithShifting
          , IScaling<TrainingScaling>
          , Caliburn.Micro.IHandle<DeviceSetDataChangedMessage>
    {
        private Label titleLabel;
        private Label ridersCountLabel;
        private Label warmupTimeLabel;
        private VisualElement shiftingButtonsContainer;

        /// <summary>
        /// Protected so subclasses can route their own leave button through CloseAnd with the same
        /// callback that Escape uses.
        /// </summary>
        protected Action leaveAction;
        private Action openSettingsAction;
        private Action shiftGearPlusAction;
        private Action shiftGearMinusAction;

        private RouteTrainingScreen routeTrainingScreen;
        protected RouteTraining routeTraining;
        private WarmupTraining warmupTraining;
        protected RideChatWidget rideChatWidget;
        protected RideChatButtonWidget rideChatButtonWidget;
        /// <summary>
        /// Holds the InputController chat handler that was active before this screen replaced it,
        /// so Close can restore it.
        /// </summary>
        private Action previousChatToggle;
        private RideChatController rideChatController;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            KeepActive = true;
        }

        /// <summary>
        /// Init reads fields that LoadViews assigns, such as titleLabel and both chat widgets, so
        /// LoadViews must have run before Init is called.
        /// </summary>
        protected void Init(
            RouteTraining training,
            WarmupTraining warmup,
            Action leave,
            Action openSettings,
            RouteTrainingScreen trainingScreen,
            Action shiftGearPlus,
            Action shiftGearMinus,
            RideChatController chatController,
            IUserSettingsManager settingsManager,
            bool tutorialMode)
        {
            routeTraining = training;
            warmupTraining = warmup;
            leaveAction = leave;
            openSettingsAction = openSettings;
            routeTrainingScreen = trainingScreen;
            shiftGearPlusAction = shiftGearPlus;
            shiftGearMinusAction = shiftGearMinus;
            rideChatController = chatController;

            titleLabel.text = routeTraining.TrainingDisplayName();

            rideChatButtonWidget.InitForRoute(settingsManager, tutorialMode);
            rideChatWidget.InitForRoute(chatController, settingsManager);
            // Lets the chat widget push its unread message count to the badge on the chat button.
            rideChatWidget.SetUnreadMessageCountAction(rideChatButtonWidget.UpdateUnreadCount);
            // State is loaded only after InitForRoute has given the widget its controller and
            // settings, and Close saves it again with SaveState.
            rideChatWidget.LoadState();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            titleLabel = root.AssertQ<Label>("TitleLabel");
            ridersCountLabel = root.AssertQ<Label>("RidersCountLabel");
            warmupTimeLabel = root.AssertQ("WarmUpBox").AssertQ<Label>("Value");

            var devicesButton = root.AssertQ<Button>("DevicesButton");
            var settingsButton = root.AssertQ<Button>("SettingsButton");
            var customizationButton = root.AssertQ<Button>("CustomizationButton");

            shiftingButtonsContainer = root.AssertQ<VisualElement>("ShiftingButtons");

            var shiftingButtonMinus = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
            var shiftingButtonPlus = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");

            // The shift callbacks are null until Init runs, so the null-conditional calls make
            // early clicks do nothing.
            shiftingButtonMinus.Clicked(() =>
            {
                shiftGearMinusAction?.Invoke();
            });

            shiftingButtonPlus.Clicked(() =>
            {
                shiftGearPlusAction?.Invoke();
            });

            rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));
            rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));

            // The chat button and the global ChatToggle input both lead to the same OnChatToggled,
            // so either one opens or closes the same chat.
            rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;
            // The current handler must be read before it is overwritten on the next line, or Close
            // would have nothing to restore.
            previousChatToggle = InputController.Instance.ChatToggle;
            InputController.Instance.ChatToggle = rideChatWidget.OnChatToggled;

            // Keeps the chat button state in step with the chat's visibility, however the chat was
            // opened or closed.
            rideChatWidget.WidgetVisibilityChanged = visible =>
            {
                rideChatButtonWidget.ChangeButtonState(visible);
            };

            devicesButton.Clicked(() =>
            {
                Screens.Push(CyclingPairedDevicesScreenBase.CreateScreen(true));
            });

            settingsButton.Clicked(OpenSettings);

            customizationButton.Clicked(() =>
            {
                RouteTrainingScreen.OpenCustomizeScreen(RideScreenVariant.Route, routeTrainingScreen);
            });

            // The tick starts here, before Init has run, which is why UpdateUI returns early while
            // either training is still null.
            root.schedule.Execute(UpdateUI).Every(1000);
        }

        protected virtual void UpdateUI()
        {
            if (routeTraining == null || warmupTraining == null)
            {
                return;
            }

            // Counts the NetRider entries and adds one, so three network riders show as 4.
            var count = routeTraining.AllRiders.OfType<NetRider>().Count() + 1;
            ridersCountLabel.text = count.ToString();
            warmupTimeLabel.text = TimeFormatter.Format(warmupTraining.Time);
            // ShiftingButtonsEnabled is checked again on every tick, so the shift buttons appear
            // or hide within a second of a change.
            shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
        }

        /// <summary>
        /// Closing comes first, so chat state is saved and the input handler restored before the
        /// action runs.
        /// </summary>
        protected void CloseAnd(Action action)
        {
            Close();
            action?.Invoke();
        }

        public override void Close()
        {
            // State is saved before Dispose, while the widget is still usable.
            rideChatWidget.SaveState();
            rideChatWidget.Dispose();
            rideChatButtonWidget.OnChatButtonClicked -= rideChatWidget.OnChatToggled;
            InputController.Instance.ChatToggle = previousChatToggle;

            base.Close();
        }

        private void OpenSettings()
        {
            openSettingsAction?.Invoke();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);

            // Gives every focusable element root as its target for left, right, up and down
            // navigation.
            foreach (var focusable in root.Query().Where(x => x.focusable).ToList()) focusable.Navigation(navigation).Left(root).Right(root).Up(root).Down(root);
        }

        public override void OnEscape()
        {
            // The property pattern is false when the controller is null, so Escape then falls
            // through to leaving.
            if (rideChatController is { IsRideChatOpen: true })
            {
                rideChatWidget.OnChatToggled();
                return;
            }

            CloseAnd(leaveAction);
        }

        /// <summary>
        /// A null message is ignored; any other device set change dispatches a
        /// ShiftingStateCommand.
        /// </summary>
        void Caliburn.Micro.IHandle<DeviceSetDataChangedMessage>.Handle(DeviceSetDataChangedMessage message)
        {
            if (message is null)
            {
                return;
            }

            UIController.Instance.AppCommandDispatcher.Dispatch(new ShiftingStateCommand());
        }
    }
}
