/*
 * Shows a countdown in whole seconds, with big outline images for 3, 2 and 1 and GO! at zero,
 * animated through phase classes on the background. The time comes either from Update, which
 * counts down by frame time after Start, or from an orchestrated updater subscribed on attach.
 * Each new second snaps back to phase 0, and phase 1 starts 50 ms later; scale transition ends
 * then step it through phases 2 and 3 back to 0. After zero, delayed calls switch off the opaque
 * background and then hide the widget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Network.SignalR.AppState;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.CountDown {
  public class CountDownWidget : UitkTemplateScript {
    private const string Phase1ClassName = "phase1";
    private const string Phase2ClassName = "phase2";
    private const string Phase3ClassName = "phase3";
    private const string OpaqueBgOnClassName = "on";
    private const int SafeGuardBackgroundDelayMs = 1500;
    private const int SafeGuardTextDelayMs = 2000;

    /// <summary>
    /// This zero-length transition lets the phase classes be cleared at once instead of animating.
    /// </summary>
    private static readonly StyleList<TimeValue> TransitionDisabled = new(new List<TimeValue> {new(0, TimeUnit.Millisecond)});

    /// <summary>
    /// float.MinValue marks an idle countdown; any other value, including one set again by ReStart,
    /// counts as running.
    /// </summary>
    public bool IsRunning => Math.Abs(countDown - float.MinValue) > 0.1f;

    private readonly VisualElement background;
    private readonly VisualElement opaqueBackground;
    private readonly VisualElement outlineNumber;
    private readonly Label valueLabel;

    /// <summary>
    /// Starts at 100 so that the first Set redraws, unless the countdown begins at exactly that
    /// digit.
    /// </summary>
    private int currentDigit = 100;

    private readonly Texture2D[] numbers;
    private readonly ISignalRAppStateProvider signalRAppStateProvider;
    private ITraining training;
    private readonly bool showBackground;
    private Func<float, bool> onCountDownUpdate; // if some custom behaviour is needed, for instance for the route start screen

    private float countDown = Single.MinValue;
    /// <summary>
    /// Keeps the value passed to Start so that ReStart can run the same countdown again.
    /// </summary>
    private float setCountDown = Single.MinValue;
    private IOrchestratedCountdownUpdater countDownUpdater;

    public CountDownWidget(VisualElement root, bool mustShowBackground = false) : base(root) {
      outlineNumber = root.AssertQ("BigNumber");
      background = root.AssertQ("Background");
      opaqueBackground = root.AssertQ("OpaqueBackground");
      valueLabel = root.AssertQ<Label>("SmallNumber");
      showBackground = mustShowBackground;
      numbers = new Texture2D[] {BigNumber(1), BigNumber(2), BigNumber(3)};
      signalRAppStateProvider = IoC.Get<ISignalRAppStateProvider>();

      background.RegisterCallback<TransitionEndEvent>(TransitionEnd);
      opaqueBackground.RemoveFromClassList(OpaqueBgOnClassName);
      opaqueBackground.SetVisible(showBackground);
      SetPhase(0);
    }

    protected override void OnAttach(AttachToPanelEvent a) {
      base.OnAttach(a);
      // If no updater is found, the widget relies on Start and Update alone.
      countDownUpdater = IoC.Get<TrainingOrchestrator>().TryFindFirstController<IOrchestratedCountdownUpdater>();
      if (countDownUpdater != null) {
        countDownUpdater.CountdownUpdated += OnCountDownUpdated;
      }
    }

    protected override void OnDetach(DetachFromPanelEvent a) {
      base.OnDetach(a);
      if (countDownUpdater != null) {
        countDownUpdater.CountdownUpdated -= OnCountDownUpdated;
      }
    }

    /// <summary>
    /// Pushed values overwrite countDown and are drawn at once, with no check on training state or
    /// on the custom callback.
    /// </summary>
    private void OnCountDownUpdated(float timeLeft) {
      countDown = timeLeft;
      Set(countDown);

      if (countDown <= 0f) {
        countDown = Single.MinValue;

        // At 1500 ms, phase 4 switches off the opaque background; at 2000 ms, phase 0 clears the
        // classes and hides the widget unless showBackground is set.
        background.schedule.Execute(() => { SetPhase(4); }).ExecuteLater(SafeGuardBackgroundDelayMs);
        background.schedule.Execute(() => { SetPhase(0); }).ExecuteLater(SafeGuardTextDelayMs);
      }
    }

    public void Start(ITraining newTraining, float newCountDown, Func<float, bool> onCountDownUpdateFunc = null) {
      // A second Start cannot replace a running countdown; ReStart resets the time instead.
      if (IsRunning || newTraining == null) return;

      training = newTraining;
      onCountDownUpdate = onCountDownUpdateFunc;
      countDown = newCountDown;
      setCountDown = newCountDown;
    }

    public void ReStart() {
      SetPhase(0);
      countDown = setCountDown;
    }

    protected override void Update() {
      base.Update();
      if (training == null) return;
      // Time only runs down while the training is prepared or paused, and the idle value
      // float.MinValue fails the test below.
      if (!training.IsPrepared && !training.IsPaused) return;

      if (countDown > 0) {
        countDown -= UnityEngine.Time.deltaTime;
        signalRAppStateProvider?.SetCountdown(countDown);
        // A callback that returns false stops drawing for that frame; with no callback the number
        // is always drawn.
        if (onCountDownUpdate?.Invoke(countDown) ?? true) {
          Set(countDown);
        }

        if (countDown <= 0) {
          countDown = Single.MinValue;

          background.schedule.Execute(() => { SetPhase(4); })
                    .ExecuteLater(SafeGuardBackgroundDelayMs);
          background.schedule.Execute(() => { SetPhase(0); })
                    .ExecuteLater(SafeGuardTextDelayMs);
        }
      }
    }

    private void Set(float time) {
      // The ceiling turns the remaining time into the shown digit, for example 2.01 into 3, and
      // both 0 and -0.4 into 0, which shows GO!.
      int d = Mathf.CeilToInt(time);
      if (currentDigit == d) return;

      // The zero-length transition makes the reset to phase 0 instant; the delayed block below
      // drops this inline override so that phase 1 animates.
      background.style.transitionDuration = TransitionDisabled;
      SetPhase(0);
      currentDigit = d;

      if (d <= 0) {
        valueLabel.text = $"GO!";
        outlineNumber.SetVisible(false);
      } else if (d <= 3) {
        valueLabel.text = $"{d}";
        outlineNumber.SetVisible(true);
        // numbers holds 1, 2 and 3 at indexes 0, 1 and 2, so d = 2 uses numbers[1].
        outlineNumber.style.backgroundImage = numbers[d - 1];
      } else {
        valueLabel.text = $"{d}";
        outlineNumber.SetVisible(false);
      }

      background.schedule.Execute(() => {
                  background.style.transitionDuration = StyleKeyword.Null;
                  SetPhase(1);
                })
                .ExecuteLater(50); // Delay needed so that the transition duration matching the previous line takes effect
    }

    private Texture2D BigNumber(int number) {
      return Resources.Load<Texture2D>($"Images/Design3/icon-countdown-{number}");
    }

    private void TransitionEnd(TransitionEndEvent evt) {
      // Only scale transitions on the background itself move the phase on; events from other
      // properties or from children are ignored.
      if (evt.target != background) return;
      if (!evt.stylePropertyNames.Contains("scale")) return;

      switch (GetPhase()) {
        case 1:
          SetPhase(2);
          break;
        case 2:
          SetPhase(3);
          break;
        case 3:
          SetPhase(0);
          break;
      }
    }

    private void SetPhase(int phase) {
      // When showBackground is set, the widget stays displayed in every phase; otherwise only
      // phase 0 hides it, so phase 4 keeps it shown until the later phase 0 call.
      var visible = showBackground ? showBackground : phase != 0;
      SetDisplay(visible);

      switch (phase) {
        case 0:
          background.RemoveFromClassList(Phase1ClassName);
          background.RemoveFromClassList(Phase2ClassName);
          background.RemoveFromClassList(Phase3ClassName);
          break;
        case 1:
          background.AddToClassList(Phase1ClassName);
          opaqueBackground.AddToClassList(OpaqueBgOnClassName);
          break;
        case 2:
          background.AddToClassList(Phase2ClassName);
          break;
        case 3:
          background.AddToClassList(Phase3ClassName);
          break;
        case 4:
          opaqueBackground.RemoveFromClassList(OpaqueBgOnClassName);
          break;
      }
    }

    private int GetPhase() {
      // Phase classes pile up, with phase 2 keeping phase1 and phase 3 keeping both, so the
      // highest class is checked first.
      if (background.ClassListContains(Phase3ClassName)) return 3;
      if (background.ClassListContains(Phase2ClassName)) return 2;
      if (background.ClassListContains(Phase1ClassName)) return 1;

      return 0;
    }
  }
}
