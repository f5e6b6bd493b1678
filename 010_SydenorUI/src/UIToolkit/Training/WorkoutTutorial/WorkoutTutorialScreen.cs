/*
 * Runs a timed overlay tutorial on top of another screen. The scenario's steps are queued and
 * released as a clock advances, and the clock only runs while a pedaling checker reports the rider
 * as pedaling. Message steps show a text box, and can also show a highlight frame around an
 * element found by path in the other screen's tree; the box is placed next to that frame and later
 * faded out by a delayed task. The only supported action step ends the tutorial, as does
 * confirming the end dialog; both send an analytics event tagged with a per-run id, re-show the
 * instructions widget and close the screen. Init reads views resolved in LoadViews, so LoadViews
 * must have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NLog;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using Caliburn.Micro;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training.Menu;
using UnityEngine;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using Toast = Sydenor.UI.UIToolkit.Toasts.Toast;

namespace Sydenor.UI.UIToolkit.Training.WorkoutTutorial
{
    public class WorkoutTutorialScreen : UitkScreen, IScreen, IScaling<DashboardScaling>
    {
        int? IScreen.SortingOverride => ScreenOrder.TutorialScreen;

        /// <summary>
        /// Steps leave only from the front, and only once due. TryTriggerSteps stops at the first
        /// step that is not yet due, so the queue is expected in ascending AppearanceTimeSec order;
        /// Init enqueues the steps in scenario order.
        /// </summary>
        private readonly Queue<RideTutorialScenario.Step> stepsQueue = new Queue<RideTutorialScenario.Step>();
        private PedalingChecker pedalingChecker;

        private const float HighlightBorderWidth = 18f;
        private const float HighlightPadding = 20f;
        /// <summary>
        /// Gap from the target's edge to the outer edge of the highlight frame: 20 + 18 = 38.
        /// </summary>
        private const float HighlightOffset = HighlightPadding + HighlightBorderWidth;
        /// <summary>
        /// HideMessage starts the fade this many seconds before a message's duration ends, then
        /// waits this long again before hiding the box.
        /// </summary>
        private const float FadeDurationSec = 0.5f;

        private VisualElement messageRect;
        private Label messageRectTitle;
        private Label messageRectText;
        private VisualElement endBox;
        private Button endButton;
        private VisualElement elementHighlight;
        private VisualElement instructionsWidget;

        /// <summary>
        /// Seconds of tutorial time spent running and unpaused, compared against each step's
        /// AppearanceTimeSec.
        /// </summary>
        private float currentTime;
        /// <summary>
        /// Set only by Play, on the first report of pedaling. Until then the clock stays still,
        /// Pause shows no toast and TryQuitOnEndRide does nothing.
        /// </summary>
        private bool tutorialStarted;
        private bool paused;

        public override string AnalyticName => "training-workout-tutorial";
        private IAnalyticEventManager analyticEventManager;
        /// <summary>
        /// Shared by the start event and the end event so the two can be matched.
        /// </summary>
        private Guid tutorialInstanceId;

        public void Init(RideTutorialScenario scenario)
        {
            tutorialInstanceId = Guid.NewGuid();
            scenario.Steps.ForEach(x => stepsQueue.Enqueue(x));

            currentTime = 0;
            // ShowMessage removes this class again when a message appears.
            messageRect.AddToClassList("fade");
            instructionsWidget?.SetDisplay(false);
            // Fire-and-forget; a failed send is only logged as a warning.
            SendStartedAnalyticsAsync().AsyncCall();
            
            // Steps due at time 0 or earlier appear at once, before any pedaling. Update triggers
            // nothing until the tutorial has started.
            TryTriggerSteps();
        }

        private async Task SendStartedAnalyticsAsync()
        {
            try
            {
                await analyticEventManager.CreateEventDataCollector("workout_tutorial_started")
                    .WithUniqueId(tutorialInstanceId.ToString())
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to send event: workout tutorial started");
            }
        }

        /// <summary>
        /// Unlike EndTutorial, this closes without sending an end event or re-showing the
        /// instructions widget.
        /// </summary>
        public void TryQuitOnEndRide()
        {
            if (!tutorialStarted)
            {
                return;
            }
            
            // Unity's overloaded equality makes this true once the component has been destroyed.
            if (this == null)
            {
                return;
            }
            
            Close();
        }
        
        private void Play()
        {
            tutorialStarted = true;
            paused = false;
        }
        
        /// <summary>
        /// Stopping to pedal before the tutorial has started is ignored, so no pause toast appears
        /// before the first pedal stroke.
        /// </summary>
        private void Pause()
        {
            if (!tutorialStarted)
            {
                return;
            }
            
            paused = true;
            new Toast(I18n.Get("RideScreenWorkoutTutorialPausedToast"), ToastStyle.Info).Show();
        }

        protected override void Awake()
        {
            base.Awake();
            KeepActive = true;
            IsOverlayScreen = true;
            analyticEventManager = IoC.Get<IAnalyticEventManager>();
            // The callback receives the pedaling flag: true starts or resumes the clock, false
            // pauses it.
            pedalingChecker = new PedalingChecker(IoC.Get<DeviceSetManager>(), TimeSpan.FromSeconds(1))
            {
                ActivityChangedAction = pedaling =>
                {
                    if (pedaling)
                    {
                        Play();
                    }
                    else
                    {
                        Pause();
                    }
                }
            };
        }

        protected override void Update()
        {
            // Polled on every frame, even before the start, because the start itself depends on
            // the checker's callback.
            pedalingChecker.CheckActivity();
            
            if (!tutorialStarted)
            {
                return;
            }

            if (paused)
            {
                return;
            }

            currentTime += UnityEngine.Time.deltaTime;
            
            // The loop inside may release several steps in one frame. For example, at currentTime
            // 5.2 with steps at 3, 5 and 6, the first two fire and the third waits.
            TryTriggerSteps();

            // The end box is hidden while the screen returned for "any screen other than this" is
            // the training menu.
            var screenAbove = Screens.GetScreen(x => x != this);
            endBox.SetDisplay(screenAbove is not TrainingMenuScreen);
        }

        private void TryTriggerSteps()
        {
            while (stepsQueue.Count > 0 && stepsQueue.Peek().AppearanceTimeSec <= currentTime)
            {
                var step = stepsQueue.Dequeue();
                TriggerStep(step);
            }
        }

        /// <summary>
        /// A step of an unknown subtype has already been dequeued, so it is logged and lost.
        /// </summary>
        private void TriggerStep(RideTutorialScenario.Step step)
        {
            if (step is RideTutorialScenario.MessageStep messageStep)
            {
                ShowMessage(messageStep);
                return;
            }

            if (step is RideTutorialScenario.ActionStep actionStep)
            {
                PerformAction(actionStep);
                return;
            }

            Log.Error("Step type {Name} is not implemented!", step.GetType().Name);
        }

        private void PerformAction(RideTutorialScenario.ActionStep step)
        {
            // "quit-tutorial" is the only action recognised, and it ends the tutorial with the
            // Finished reason.
            if (step.ActionType == "quit-tutorial")
            {
                EndTutorial(EndReason.Finished);
                return;
            }
            
            Log.Error("Action Step defines action {Action} which is not implemented!", step.ActionType);
        }

        private void ShowMessage(RideTutorialScenario.MessageStep step)
        {
            // A title that is only whitespace counts as absent: its label is hidden and the
            // "title" class is removed from the box.
            bool titleIsPresent = !string.IsNullOrWhiteSpace(step.Title);
            messageRectTitle.SetDisplay(titleIsPresent);
            messageRectTitle.text = step.Title;
            messageRectText.text = step.Text;
            
            messageRect.SetDisplay(true);
            messageRect.RemoveFromClassList("fade");
            messageRect.EnableInClassList("title", titleIsPresent);
            
            // If the target is not found, the message still appears, in the default position
            // without a highlight.
            if (!string.IsNullOrWhiteSpace(step.HighlightElement))
            {
                var element = TryToGetElement(step.HighlightElement);
                if (element == null)
                {
                    Log.Error("Message Step element target {Target} was not found", step.HighlightElement);
                    ShowMessagePlain(step);
                }
                else
                {
                    ShowMessageWithHighlight(step, element);
                }
            }
            else
            {
                ShowMessagePlain(step);
            }
            
            // Not awaited; the message hides itself later, or never if its duration is 0 or less.
            HideMessage(step).AsyncCall();
        }

        private void ShowMessageWithHighlight(RideTutorialScenario.MessageStep step, VisualElement element)
        {
            elementHighlight.SetDisplay(true);

            // layout is in the parent's local space. Mapping it into this screen's root gives the
            // on-screen rect, and the ratio of the widths gives the scale between the two spaces.
            // For example, an element 100 wide that maps to 150 gives a ratio of 1.5, which scales
            // its corner radii.
            var elRect = element.layout;
            var targetRect = element.parent.ChangeCoordinatesRelatively(root, elRect);
            var sizeRatio = targetRect.width / elRect.width;
            
            AlignHighlight(element, targetRect, sizeRatio);
            AlignTextBoxToHighlight(targetRect);
        }

        private void ShowMessagePlain(RideTutorialScenario.MessageStep step)
        {
            elementHighlight.SetDisplay(false);
            AlignTextBoxDefault();
        }

        private void AlignHighlight(VisualElement element, Rect targetRect, float sizeRatio)
        {
            // The frame extends HighlightOffset past each side. A target at x 200 with width 100
            // gives left 162 and width 176. Scaled radii plus the offset keep the frame's corners
            // concentric with the element's.
            elementHighlight.style.left = targetRect.xMin - HighlightOffset;
            elementHighlight.style.top = targetRect.yMin - HighlightOffset;
            elementHighlight.style.width = targetRect.width + HighlightOffset * 2;
            elementHighlight.style.height = targetRect.height + HighlightOffset * 2;
            elementHighlight.style.borderBottomLeftRadius = element.resolvedStyle.borderBottomLeftRadius * sizeRatio + HighlightOffset;
            elementHighlight.style.borderBottomRightRadius = element.resolvedStyle.borderBottomRightRadius * sizeRatio + HighlightOffset;
            elementHighlight.style.borderTopLeftRadius = element.resolvedStyle.borderTopLeftRadius * sizeRatio + HighlightOffset;
            elementHighlight.style.borderTopRightRadius = element.resolvedStyle.borderTopRightRadius * sizeRatio + HighlightOffset;
        }
        
        private void AlignTextBoxDefault()
        {
            // The other anchors are cleared so that values left over from a highlighted placement
            // don't stretch or move the box.
            messageRect.style.top = 120;
            messageRect.style.bottom = StyleKeyword.Null;
            messageRect.style.left = StyleKeyword.Null;
            messageRect.style.right = StyleKeyword.Null;
        }
        
        private void AlignTextBoxToHighlight(Rect elRect)
        {
            // Free space between the frame and each screen edge. Each ratio divides by the same
            // root dimension, so comparing two ratios gives the same result as comparing the raw
            // spaces.
            float spaceTop = elRect.yMin - HighlightOffset;
            float spaceBottom = root.contentRect.height - elRect.yMax - HighlightOffset;
            float spaceLeft = elRect.xMin - HighlightOffset;
            float spaceRight = root.contentRect.width - elRect.xMax - HighlightOffset;
            
            float spaceRatioY = spaceTop / root.contentRect.height;
            float spaceRatioYminus = spaceBottom / root.contentRect.height;
            float spaceRatioX = spaceLeft / root.contentRect.width;
            float spaceRatioXminus = spaceRight / root.contentRect.width;

            // The box goes beside the frame only when the horizontal spaces differ by more than 30
            // and one of them exceeds 640. Example: root width 1920 and target from 1400 to 1600
            // give left space 1362 and right space 282. The box goes on the left, with right =
            // 1920 − 1400 + 38 + 16 = 574, leaving a 16 px gap to the frame.
            if (Mathf.Abs(spaceLeft - spaceRight) > 30)
            {
                if (spaceLeft > 640 || spaceRight > 640)
                {
                    if (spaceRatioX > spaceRatioXminus)
                    {
                        messageRect.style.right = root.contentRect.width - elRect.xMin + HighlightOffset + 16;
                        messageRect.style.left = StyleKeyword.Null;
                    }
                    else
                    {
                        messageRect.style.left = elRect.xMax + HighlightOffset + 16;
                        messageRect.style.right = StyleKeyword.Null;
                    }

                    if (spaceRatioY > spaceRatioYminus)
                    {
                        // Vertically the box is anchored 90 from the target's centre, toward the
                        // roomier side, with a margin of at least 40 from the screen edge.
                        messageRect.style.bottom = Mathf.Max(root.contentRect.height - elRect.center.y - 90, 40);
                        messageRect.style.top = StyleKeyword.Null;
                    }
                    else
                    {
                        messageRect.style.top = Mathf.Max(elRect.center.y - 90, 40);
                        messageRect.style.bottom = StyleKeyword.Null;
                    }
                    return;
                }
            }
            
            // Otherwise the box goes above or below the frame, on the side with more room, 16 px
            // from it.
            if (spaceRatioY > spaceRatioYminus)
            {
                messageRect.style.bottom = root.contentRect.height - elRect.yMin + HighlightOffset + 16;
                messageRect.style.top = StyleKeyword.Null;
            }
            else
            {
                messageRect.style.top = elRect.yMax + HighlightOffset + 16;
                messageRect.style.bottom = StyleKeyword.Null;
            }

            if (spaceRatioX > spaceRatioXminus)
            {
                // Horizontally it is anchored 280 from the target's centre toward the roomier
                // side, clamped to at least 40 from the edge.
                messageRect.style.right = Mathf.Max(root.contentRect.width - elRect.center.x - 280, 40);
                messageRect.style.left = StyleKeyword.Null;
            }
            else
            {
                messageRect.style.left = Mathf.Max(elRect.center.x - 280, 40);
                messageRect.style.right = StyleKeyword.Null;
            }
        }
        
        /// <summary>
        /// With a duration of 4, the fade starts at 3.5 s and the box is hidden at 4 s. Durations
        /// under 0.5 clamp the first wait to 0.
        /// </summary>
        private async Task HideMessage(RideTutorialScenario.MessageStep step)
        {
            if (step.DurationTimeSec <= 0)
            {
                return;
            }

            await Task.Delay(TimeSpan.FromSeconds(Math.Clamp(step.DurationTimeSec - FadeDurationSec, 0, float.MaxValue)));
            // Stops if the screen was destroyed or a newer message has replaced this text. A stale
            // timer therefore never hides a later message.
            if (this == null || messageRectText.text != step.Text) return;

            messageRect.AddToClassList("fade");
            await Task.Delay(TimeSpan.FromSeconds(FadeDurationSec));

            if (this == null || messageRectText.text != step.Text)
            {
                return;
            }
            // The highlight is hidden together with the box it belongs to.
            messageRect.SetDisplay(false);
            elementHighlight.SetDisplay(false);
        }

        /// <summary>
        /// Searches the other screen's tree, not this one, and returns null with a logged error
        /// when that screen, the path or the root is unusable.
        /// </summary>
        private VisualElement TryToGetElement(string elementPath)
        {
            var screenBelow = Screens.GetScreen(x => x != this);
            if (screenBelow is not UitkScreen uitkScreen)
            {
                Log.Error("Screen below the tutorial ({Screen}) is not a UitkScreen", screenBelow?.name ?? "none");
                return null;
            }
            
            // Empty segments are dropped, so "/A//B/" becomes ["A", "B"].
            var meaningfulPathBlocks = elementPath.Split('/')
                .Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if (meaningfulPathBlocks.Count <= 0)
            {
                Log.Error("Element path [{Path}] doesn't contain any meaningful path", elementPath);
                return null;
            }
            
            var rootElement = uitkScreen.RootVisualElement;
            if (rootElement == null)
            {
                Log.Error("Screen below the tutorial ({Screen}) has no root", screenBelow.name);
                return null;
            }

            // Each segment is queried inside the previous result. Through ?., a null at any depth
            // makes the whole result null.
            var resultElement = meaningfulPathBlocks.Aggregate(rootElement, (current, pathBlock) => current?.AssertQ(pathBlock));
            return resultElement;
        }

        private void ShowEndDialog()
        {
            // The "No" button has no callback and only dismisses the dialog; the danger-styled
            // "Yes" skips the tutorial.
            var dialog = new SimpleUitkDialog(
                I18n.Get("RideScreenWorkoutTutorialEndDialogTitle"),
                null,
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Default,
                    I18n.Get("RideScreenWorkoutTutorialEndDialogNo")),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Danger,
                    I18n.Get("RideScreenWorkoutTutorialEndDialogYes"), OnSkipConfirmed));
            ShowDialog(dialog);
        }

        private void OnSkipConfirmed()
        {
            EndTutorial(EndReason.Skipped);
        }

        private void EndTutorial(EndReason reason)
        {
            // Fire-and-forget, so closing does not wait on the network.
            SendEndAnalyticsAsync(reason).AsyncCall();
            // Restores the widget that Init hid, if it was found.
            instructionsWidget?.SetDisplay(true);
            Close();
        }

        private async Task SendEndAnalyticsAsync(EndReason reason)
        {
            try
            {
                // Any reason other than Finished is reported as skipped.
                var type = reason == EndReason.Finished ? "workout_tutorial_finished" : "workout_tutorial_skipped";
                await analyticEventManager.CreateEventDataCollector(type)
                    .WithUniqueId(tutorialInstanceId.ToString())
                    .SendAsync();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to send workout tutorial end event ({Reason})", reason);
            }
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            messageRect = root.AssertQ("MessageRect");
            messageRectTitle = messageRect.AssertQ<Label>("Title");
            messageRectText = messageRect.AssertQ<Label>("Text");
            elementHighlight = root.AssertQ("ElementHighlight");
            endBox = root.AssertQ("EndBox");
            endButton = endBox.AssertQ<Button>("EndButton");
            
            // Both stay hidden until the first message step.
            messageRect.SetDisplay(false);
            elementHighlight.SetDisplay(false);

            endButton.Clicked(ShowEndDialog);

            // Clicks on the background are absorbed here and answered with a hint toast instead of
            // reaching the screen underneath.
            root.AssertQ("ScreenBackground").Clicked(EmptySpaceClick);
            
            // May be null if the other screen lacks this element, which is why every use goes
            // through ?..
            instructionsWidget = TryToGetElement("WorkoutInstructionWidget");
        }

        private void EmptySpaceClick()
        {
            const string toastId = "TutorialClickAttemptToast";
            // The fixed toast id keeps repeated clicks from stacking copies of the same toast.
            if (Toast.IsShown(toastId))
            {
                return;
            }

            var toast = new Toast(I18n.Get("TutorialClickAttemptToast"), ToastStyle.Info)
            {
                Id = toastId
            };
            toast.Show();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The end button gets default focus for controller or keyboard navigation.
            navigation.Default = endButton;
        }

        public override void OnEscape()
        {
            // Escape asks for confirmation instead of closing the tutorial straight away.
            ShowEndDialog();
        }
        private enum EndReason
        {
            Finished,
            Skipped
        }
    }
}
