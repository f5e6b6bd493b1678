/*
 * Shows an overlay during a cooldown ride with the running cooldown time, gear shift buttons, a
 * finish button and a ride chat. LoadViews looks up the elements, creates the chat widgets and
 * starts a one-second refresh. Init must come after it, because it configures those widgets and
 * supplies the training and the callbacks. Until Init runs, UpdateUI returns early and the shift
 * buttons invoke nothing. While the screen is open, the global chat toggle input is pointed at
 * this screen's chat widget, and Close hands it back.
 */
using System;
using System.Linq;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.RideChat;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.Backend.Social.Training.RideChat;

namespace Sydenor.UI.UIToolkit.Training.CoolDown {
  public class CoolDownOverlayScreen : OverlayScreenWithShifting, IScaling<TrainingScaling> {
    private Label coolDownTimeLabel;
    private Button finishButton;
    private VisualElement shiftingButtonsContainer;
    private Action shiftGearPlusAction;
    private Action shiftGearMinusAction;
    private Action leaveAction;
    private CooldownTraining cooldownTraining;
    private RideChatWidget rideChatWidget;
    private RideChatButtonWidget rideChatButtonWidget;
    /// <summary>
    /// Holds the chat toggle handler the input controller had before LoadViews replaced it; Close
    /// puts it back.
    /// </summary>
    private Action previousChatToggle;
    private RideChatController rideChatController;

    protected override void Awake() {
      base.Awake();
      IsOverlayScreen = true;
      KeepActive = true;
    }

    public void Init(CooldownTraining cooldown,
                     Action finish,
                     Action shiftGearPlus,
                     Action shiftGearMinus,
                     RideChatController chatController,
                     IUserSettingsManager settingsManager,
                     bool tutorialMode) {
      cooldownTraining = cooldown;
      leaveAction = finish;
      shiftGearMinusAction = shiftGearMinus;
      shiftGearPlusAction = shiftGearPlus;
      rideChatController = chatController;
      
      rideChatButtonWidget.InitForRoute(settingsManager, tutorialMode);
      rideChatWidget.InitForRoute(chatController, settingsManager);
      
      // The chat widget reports its unread count to the button, and this link is set before
      // messages and saved state are loaded.
      rideChatWidget.SetUnreadMessageCountAction(rideChatButtonWidget.UpdateUnreadCount);
      rideChatWidget.AddMessagesReceived();
      rideChatWidget.LoadState();
    }

    protected override void LoadViews() {
      base.LoadViews();
      coolDownTimeLabel = root.AssertQ("CoolDownBox").AssertQ<Label>("Value");
      finishButton = root.AssertQ<Button>("FinishButton");
      shiftingButtonsContainer = root.AssertQ<VisualElement>("ShiftingButtons");
      var gearMinusBtn = shiftingButtonsContainer.AssertQ<Button>("ShiftMinus");
      var gearPlusBtn = shiftingButtonsContainer.AssertQ<Button>("ShiftPlus");

      // The null-conditional invokes make the buttons do nothing until Init assigns the actions.
      gearMinusBtn.Clicked(() => { shiftGearMinusAction?.Invoke(); });
      gearPlusBtn.Clicked(() => { shiftGearPlusAction?.Invoke(); });

      coolDownTimeLabel.text = TimeFormatter.Format(0d);
      // Finishing closes the screen first and only then calls the leave callback.
      finishButton.Clicked(() => { CloseAnd(leaveAction); });
      
      rideChatWidget = new RideChatWidget(root.AssertQ("RideChatWidget"));
      rideChatButtonWidget = new RideChatButtonWidget(root.AssertQ("RideChatButtonWidget"));
      rideChatButtonWidget.OnChatButtonClicked += rideChatWidget.OnChatToggled;
      previousChatToggle = InputController.Instance.ChatToggle;
      InputController.Instance.ChatToggle = rideChatWidget.OnChatToggled;
      rideChatWidget.WidgetVisibilityChanged = visible => { rideChatButtonWidget.ChangeButtonState(visible); };

      // UpdateUI runs every 1000 ms, and the label and button visibility change only on those
      // ticks.
      root.schedule.Execute(UpdateUI).Every(1000);
    }
    
    private void UpdateUI() {
      if (cooldownTraining == null) {
        return;
      }

      coolDownTimeLabel.text = TimeFormatter.Format(cooldownTraining.Time);
      // ShiftingButtonsEnabled is read again on each tick, so the buttons show or hide within a
      // second of it changing.
      shiftingButtonsContainer.SetDisplay(ShiftingButtonsEnabled);
    }

    public override void Close() {
      // Undoes the chat wiring made in LoadViews before the base close runs.
      rideChatButtonWidget.OnChatButtonClicked -= rideChatWidget.OnChatToggled;
      rideChatWidget.Dispose();
      InputController.Instance.ChatToggle = previousChatToggle;
      base.Close();
    }

    private void CloseAnd(Action action) {
      Close();
      action?.Invoke();
    }

    protected override void SetUpNavigation(INavigationSetup navigation) {
      base.SetUpNavigation(navigation);

      // Every focusable element gets all four directions set to root. The finish button then
      // becomes the default focus, and each chat widget gets nested navigation with the finish
      // button and the other chat widget as arguments.
      var focusable = root.Query().Where(x => x.focusable).ToList();
      foreach (var target in focusable) {
        target.Navigation(navigation)
              .Left(root)
              .Right(root)
              .Up(root)
              .Down(root);
      }

      navigation.Default = finishButton;
      
      rideChatWidget?.AutoNestedNavigation(navigation, finishButton, rideChatButtonWidget);
      rideChatButtonWidget?.AutoNestedNavigation(navigation, rideChatWidget, finishButton);
    }

    public override void OnEscape() {
      // Escape closes an open chat first; it closes the screen and leaves only when there is no
      // controller or the chat is closed.
      if(rideChatController != null && rideChatController.IsRideChatOpen) {
        rideChatWidget.OnChatToggled();
      }
      else {
        CloseAnd(leaveAction);
      }
    }
  }
}
