/*
 * Runs a timed ride tutorial as an overlay above another screen. Init loads the scenario's steps
 * into a queue. Update advances a clock only after the tutorial has started and while the pedaling
 * checker reports activity, so when the rider stops pedaling the timeline freezes. Each step whose
 * appearance time has passed is dequeued and dispatched as a message, a simulated click on an
 * element of the screen below, or a named action. A message can highlight an element found by a
 * slash-separated path in the lower screen's root, and the text box is placed next to that
 * highlight. The screen closes by one of three analytics-tagged routes: the scenario's quit
 * action, a confirmed force quit that also ends the ride, or an external end-of-ride call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NLog;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Training.Riders.Checkers;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Training;
using Sydenor.UI.Training.TutorialRiders;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training.Menu;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using IoC = Caliburn.Micro.IoC;
using NavigationSubmitEvent = UnityEngine.UIElements.NavigationSubmitEvent;

namespace Sydenor.UI.UIToolkit.Training.Tutorial
{
    public class TutorialScreen : UitkScreen, IScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Border width plus padding (38) is the margin added on every side of a highlighted rect,
        /// so a target 100 wide gets a highlight 176 wide.
        /// </summary>
        private const float HighlightBorderWidth = 18;
        private const float HighlightPadding = 20;
        /// <summary>
        /// Messages start fading this long before their duration ends, and hide routines wait this
        /// long for the fade before hiding the box.
        /// </summary>
        private const float FadeDurationSec = 0.5f;

        /// <summary>
        /// TryTriggerSteps only looks at the head of this queue, so a step listed after a
        /// later-timed step waits until that step has fired.
        /// </summary>
        private readonly Queue<RideTutorialScenario.Step> stepsQueue = new();
        private PedalingChecker pedalingChecker;

        private VisualElement messageRect;
        private Label messageRectTitle;
        private Label messageRectText;
        private VisualElement endBox;
        private Button endButton;
        private VisualElement elementHighlight;

        /// <summary>
        /// Appearance time of the current head step, or 0 once the queue is empty; TryTriggerSteps
        /// returns early while the clock is below it.
        /// </summary>
        private float nextStepTime;
        /// <summary>
        /// Tutorial clock in seconds, advanced only by Update frames that are started and not
        /// paused.
        /// </summary>
        private float currentTime;

        private bool tutorialStarted;
        private bool paused;
        private Action endRide;
        private IRouteTrainingScreenController routeTrainingScreenController;

        int? IScreen.SortingOverride => ScreenOrder.TutorialScreen;
        public override string AnalyticName => "training-tutorial";

        /// <summary>
        /// Relies on LoadViews having assigned messageRect. Steps are appended to the queue, and
        /// any step timed at 0 or earlier fires here, before Play, because the clock and
        /// nextStepTime both start at 0.
        /// </summary>
        public void Init(IRouteTrainingScreenController controller, RideTutorialScenario scenario, Action endRideAction)
        {
            routeTrainingScreenController = controller;
            endRide = endRideAction;
            scenario.Steps.ForEach(x => stepsQueue.Enqueue(x));
            currentTime = 0;
            // Puts the box in the faded class, which ShowMessage removes when the first message
            // appears.
            messageRect.AddToClassList("fade");
            TryTriggerSteps();
        }

        public void Play()
        {
            tutorialStarted = true;
            paused = false;
        }

        /// <summary>
        /// Runs only after pedaling has started the tutorial; before that it does not close the
        /// screen.
        /// </summary>
        public void TryQuitOnEndRide()
        {
            if (!tutorialStarted)
            {
                return;
            }

            // Unity's overloaded equality makes this true once the component is destroyed, so a
            // late call after teardown does nothing.
            if (this == null)
            {
                return;
            }

            AnalyticsExtensions.Fire(AnalyticName + "/tutorial-finish", "too-fast");
            Close();
        }

        private void Pause()
        {
            if (!tutorialStarted)
            {
                return;
            }

            paused = true;
        }

        /// <summary>
        /// The checker's callback drives both starting and resuming. The first report of pedaling
        /// sets tutorialStarted, and later reports toggle between Play and Pause.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            KeepActive = true;
            IsOverlayScreen = true;
            pedalingChecker = new PedalingChecker(IoC.Get<DeviceSetManager>(), TimeSpan.FromSeconds(1))
            {
                ActivityChangedAction = pedaling =>
                {
                    if (pedaling)
                        Play();
                    else
                        Pause();
                }
            };
        }

        protected override void Update()
        {
            if (!tutorialStarted)
            {
                return;
            }

            // Activity is still checked while paused, because the checker's callback is the only
            // path back to Play.
            pedalingChecker.CheckActivity();

            if (paused)
            {
                return;
            }

            currentTime += UnityEngine.Time.deltaTime;
            TryTriggerSteps();

            // Shows the end box unless the first other screen that GetScreen returns is the
            // training menu.
            var other = Screens.GetScreen(x => x != this);
            endBox.SetDisplay(other is not TrainingMenuScreen);
        }

        /// <summary>
        /// Fires every due step in one call. With steps at 0, 5, 5 and 12, the 0 step fires in Init
        /// and sets nextStepTime to 5. At a clock of 5.2, both 5-second steps fire, then
        /// nextStepTime becomes 12 and the loop stops. After the last step nextStepTime is 0, so
        /// the early return no longer applies, but the empty queue ends the loop at once.
        /// </summary>
        private void TryTriggerSteps()
        {
            if (currentTime < nextStepTime)
            {
                return;
            }

            while (stepsQueue.Count > 0 && stepsQueue.Peek().AppearanceTimeSec <= currentTime)
            {
                var step = stepsQueue.Dequeue();
                nextStepTime = stepsQueue.Count > 0 ? (float)stepsQueue.Peek().AppearanceTimeSec : 0;
                TriggerStep(step);
            }
        }

        /// <summary>
        /// An unknown step type is logged and skipped, and the steps after it still run.
        /// </summary>
        private void TriggerStep(RideTutorialScenario.Step step)
        {
            if (step is RideTutorialScenario.MessageStep message)
            {
                ShowMessage(message);
                return;
            }

            if (step is RideTutorialScenario.ClickStep click)
            {
                ClickElement(click);
                return;
            }

            if (step is RideTutorialScenario.ActionStep action)
            {
                PerformAction(action);
                return;
            }

            Log.Error("Step type {Name} is not implemented!", step.GetType().Name);
        }

        /// <summary>
        /// Sets the title's visibility and the "title" class from the same check, so a whitespace
        /// title is hidden. Removing "fade" also makes a running HideCurrentMessage stop before it
        /// hides the box.
        /// </summary>
        private void ShowMessage(RideTutorialScenario.MessageStep step)
        {
            var hasTitle = !string.IsNullOrWhiteSpace(step.Title);
            messageRectTitle.SetDisplay(hasTitle);
            messageRectTitle.text = step.Title;
            messageRectText.text = step.Text;
            messageRect.SetDisplay(true);
            messageRect.RemoveFromClassList("fade");
            messageRect.EnableInClassList("title", hasTitle);
            // If the highlight target is missing, the message is still shown, without a highlight
            // and in the default position.
            if (!string.IsNullOrWhiteSpace(step.HighlightElement))
            {
                var target = TryToGetElement(step.HighlightElement);
                if (target == null)
                {
                    Log.Error("Message Step element target {Target} was not found", step.HighlightElement);
                    ShowMessagePlain(step);
                }
                else
                {
                    ShowMessageWithHighlight(step, target);
                }
            }
            else
            {
                ShowMessagePlain(step);
            }

            // Starts the timed auto-hide without awaiting it, so the step queue is not held up by
            // the message's duration.
            HideMessage(step).AsyncCall();
        }

        /// <summary>
        /// element.layout is in the parent's coordinates. It is mapped into this screen's root, and
        /// sizeRatio is root-space width over layout width, which scales the corner radii. For
        /// example, a layout 200 wide that maps to 100 gives 0.5.
        /// </summary>
        private void ShowMessageWithHighlight(RideTutorialScenario.MessageStep step, VisualElement element)
        {
            elementHighlight.SetDisplay(true);
            var originalLayout = element.layout;
            var targetRect = element.parent.ChangeCoordinatesRelatively(root, originalLayout);
            var sizeRatio = targetRect.width / originalLayout.width;
            AlignHighlight(element, targetRect, sizeRatio);
            AlignTextBoxToHighlight(targetRect);
        }

        private void ShowMessagePlain(RideTutorialScenario.MessageStep step)
        {
            elementHighlight.SetDisplay(false);
            AlignTextBoxDefault();
        }

        /// <summary>
        /// Grows the rect by 38 on each side and sets each corner radius to the element's radius
        /// scaled by sizeRatio plus 38, so the outline's corners follow the element's. A radius of
        /// 10 at ratio 1 gives 48.
        /// </summary>
        private void AlignHighlight(VisualElement element, Rect targetRect, float sizeRatio)
        {
            elementHighlight.style.left = targetRect.xMin - (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.top = targetRect.yMin - (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.width = targetRect.width + 2 * (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.height = targetRect.height + 2 * (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.borderBottomLeftRadius =
                element.resolvedStyle.borderBottomLeftRadius * sizeRatio + (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.borderBottomRightRadius =
                element.resolvedStyle.borderBottomRightRadius * sizeRatio + (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.borderTopLeftRadius =
                element.resolvedStyle.borderTopLeftRadius * sizeRatio + (HighlightBorderWidth + HighlightPadding);
            elementHighlight.style.borderTopRightRadius =
                element.resolvedStyle.borderTopRightRadius * sizeRatio + (HighlightBorderWidth + HighlightPadding);
        }

        /// <summary>
        /// Puts the box a fixed 120 from the top and clears the other edges, so the stylesheet
        /// decides its horizontal placement.
        /// </summary>
        private void AlignTextBoxDefault()
        {
            messageRect.style.top = new StyleLength(120);
            messageRect.style.bottom = new StyleLength(StyleKeyword.None);
            messageRect.style.left = new StyleLength(StyleKeyword.None);
            messageRect.style.right = new StyleLength(StyleKeyword.None);
        }

        /// <summary>
        /// The margins are the free space between the highlight and each screen edge. If the
        /// horizontal margins differ by more than 30 and one is over 640, the box goes beside the
        /// highlight on the wider side, placed vertically by an offset of 90 from the element's
        /// centre and kept at least 40 from the edge. Otherwise it goes above or below on the
        /// roomier side, placed horizontally by an offset of 280 from the centre, also clamped to
        /// 40.
        /// </summary>
        private void AlignTextBoxToHighlight(Rect elRect)
        {
            var topMargin = elRect.yMin - (HighlightBorderWidth + HighlightPadding);
            var bottomMargin = root.contentRect.height - elRect.yMax - (HighlightBorderWidth + HighlightPadding);
            var leftMargin = elRect.xMin - (HighlightBorderWidth + HighlightPadding);
            var rightMargin = root.contentRect.width - elRect.xMax - (HighlightBorderWidth + HighlightPadding);

            var verticalMarginRatio = topMargin / root.contentRect.height;
            var horizontalBottomMarginRatio = bottomMargin / root.contentRect.height;
            var horizontalLeftMarginRatio = leftMargin / root.contentRect.width;
            var horizontalRightMarginRatio = rightMargin / root.contentRect.width;
            if (Mathf.Abs(leftMargin - rightMargin) > 30 && (leftMargin > 640 || rightMargin > 640))
            {
                if (horizontalLeftMarginRatio > horizontalRightMarginRatio)
                {
                    // The box edge sits 38 plus 16 (54) beyond the element. For an element
                    // spanning x 100 to 300 on a 1920-wide root, the margins are 62 and 1582, so
                    // this branch is skipped and the box's left edge is 300 + 54 = 354.
                    messageRect.style.right =
                        root.contentRect.width - elRect.xMin + (HighlightBorderWidth + HighlightPadding) +
                        (2 * HighlightBorderWidth - HighlightPadding);
                    messageRect.style.left = StyleKeyword.None;
                }
                else
                {
                    messageRect.style.left = elRect.xMax + (HighlightBorderWidth + HighlightPadding) +
                                             (2 * HighlightBorderWidth - HighlightPadding);
                    messageRect.style.right = StyleKeyword.None;
                }

                if (verticalMarginRatio > horizontalBottomMarginRatio)
                {
                    messageRect.style.bottom =
                        Mathf.Max(root.contentRect.height - elRect.center.y - 450 / 5.0f, 40);
                    messageRect.style.top = StyleKeyword.None;
                }
                else
                {
                    messageRect.style.top = Mathf.Max(elRect.center.y - 450 / 5.0f, 40);
                    messageRect.style.bottom = StyleKeyword.None;
                }
            }
            else
            {
                if (verticalMarginRatio > horizontalBottomMarginRatio)
                {
                    messageRect.style.bottom =
                        root.contentRect.height - elRect.yMin + (HighlightBorderWidth + HighlightPadding) +
                        (2 * HighlightBorderWidth - HighlightPadding);
                    messageRect.style.top = StyleKeyword.None;
                }
                else
                {
                    messageRect.style.top = elRect.yMax + (HighlightBorderWidth + HighlightPadding) +
                                            (2 * HighlightBorderWidth - HighlightPadding);
                    messageRect.style.bottom = StyleKeyword.None;
                }

                if (horizontalLeftMarginRatio > horizontalRightMarginRatio)
                {
                    messageRect.style.right =
                        Mathf.Max(root.contentRect.width - elRect.center.x - 560 / 2.0f, 40);
                    messageRect.style.left = StyleKeyword.None;
                }
                else
                {
                    messageRect.style.left = Mathf.Max(elRect.center.x - 560 / 2.0f, 40);
                    messageRect.style.right = StyleKeyword.None;
                }
            }
        }


        /// <summary>
        /// A duration of 0 or less leaves the message shown until another message or a hide action
        /// replaces it. A duration of 4 starts the fade at 3.5 and hides the box at 4.
        /// </summary>
        private async Task HideMessage(RideTutorialScenario.MessageStep step)
        {
            if (step.DurationTimeSec <= 0)
            {
                return;
            }

            await Task.Delay(TimeSpan.FromSeconds(Math.Clamp(step.DurationTimeSec - FadeDurationSec, 0, float.MaxValue)));
            // Stops if the screen was destroyed or another message's text has replaced this one
            // during the wait, so an old timer cannot hide a newer message.
            if (this == null || messageRectText.text != step.Text)
            {
                return;
            }

            messageRect.AddToClassList("fade");
            await Task.Delay(TimeSpan.FromSeconds(FadeDurationSec));
            if (this == null || messageRectText.text != step.Text)
            {
                return;
            }

            messageRect.SetDisplay(false);
            elementHighlight.SetDisplay(false);
        }

        /// <summary>
        /// Used by the "hide-message" action. It does nothing if the box is already hidden.
        /// </summary>
        private async Task HideCurrentMessage()
        {
            if (!messageRect.GetDisplay())
            {
                return;
            }

            messageRect.AddToClassList("fade");
            await Task.Delay(TimeSpan.FromSeconds(FadeDurationSec));
            // Stops if something else has already hidden the box, or shown a new message, during the fade.
            if (this == null || !messageRect.GetDisplay() || !messageRect.ClassListContains("fade"))
            {
                return;
            }

            messageRect.SetDisplay(false);
            elementHighlight.SetDisplay(false);
        }

        /// <summary>
        /// The target must be focusable, displayed, visible and, if it is a Button, soft-enabled;
        /// otherwise the step is logged and skipped. The click is simulated as a navigation submit,
        /// not a pointer event.
        /// </summary>
        private void ClickElement(RideTutorialScenario.ClickStep step)
        {
            var target = TryToGetElement(step.Target);
            if (target == null)
            {
                Log.Error("Click Step element target {Target} was not found", step.Target);
                return;
            }

            if (!target.focusable || !target.GetDisplay() || !target.visible ||
                target is Button button && !button.IsSoftEnabled())
            {
                Log.Error("Click Step element target {Target} is not ready to be clicked", step.Target);
                return;
            }

            target.Focus();
            // The submit is deferred to the target's scheduler, so it runs after Focus has been
            // applied rather than inline.
            target.schedule.Execute(() =>
            {
                target.SendEvent(NavigationSubmitEvent.GetPooled());
            }).ExecuteLater(0);
        }

        /// <summary>
        /// Each action is matched by its exact string. When the controller or its riders controller
        /// is null, the rider actions do nothing. "quit-tutorial" closes the tutorial but leaves
        /// the ride running.
        /// </summary>
        private void PerformAction(RideTutorialScenario.ActionStep step)
        {
            switch (step.ActionType)
            {
                case "hide-message":
                    HideCurrentMessage().AsyncCall();
                    break;
                case "spawn-tutorial-riders":
                    routeTrainingScreenController?.TutorialRidersController?.AddTutorialRiders();
                    break;
                case "toggle-drafting-tutorial-rider":
                    routeTrainingScreenController?.TutorialRidersController?.ToggleTutorialDraftingRider();
                    break;
                case "quit-tutorial":
                    EndTutorial();
                    break;
                default:
                    Log.Error("Action Step defines action {Action} which is not implemented!", step.ActionType);
                    break;
            }
        }

        /// <summary>
        /// Searches the first screen other than this one by reading its non-public instance field
        /// "root" by reflection. Empty segments are dropped, so "/Panel//Speed/" resolves "Panel"
        /// and then "Speed" inside it. A null at any step carries through to the result.
        /// </summary>
        private VisualElement TryToGetElement(string elementPath)
        {
            var screen = Screens.GetScreen(x => x != this);
            if (screen is not UitkScreen uitkScreen)
            {
                Log.Error("Screen bellow the tutorial ({Screen}) is not a UitkScreen", screen?.name ?? "none");
                return null;
            }

            var pathBlocks = elementPath.Split('/').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
            if (pathBlocks.Count <= 0)
            {
                Log.Error("Element path [{Path}] doesn't contain any meaningful path", elementPath);
                return null;
            }

            var root = uitkScreen.GetType().GetField("root", BindingFlags.NonPublic | BindingFlags.Instance)
                ?.GetValue(uitkScreen) as VisualElement;
            if (root == null)
            {
                Log.Error("Screen bellow the tutorial ({Screen}) has no root", screen.name);
                return null;
            }

            return pathBlocks.Aggregate(root,
                (current, pathBlock) => current == null ? null : current.AssertQ(pathBlock));
        }

        /// <summary>
        /// The No button has no callback. The Yes button runs ForceQuitTutorial, which also ends
        /// the ride.
        /// </summary>
        private void ShowEndDialog()
        {
            var confirmation = new SimpleUitkDialog(I18n.Get("TutorialEndDialogTitle"), null,
                buttons: new[]
                {
                    new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Default,
                        I18n.Get("TutorialEndDialogNo")),
                    new SimpleUitkDialog.ButtonDefinition(SimpleUitkDialog.ButtonStyle.Danger,
                        I18n.Get("TutorialEndDialogYes"),
                        ForceQuitTutorial)
                });

            ShowDialog(confirmation);
        }

        /// <summary>
        /// Closes only the tutorial; unlike a force quit, it does not call endRide.
        /// </summary>
        private void EndTutorial()
        {
            AnalyticsExtensions.Fire(AnalyticName + "/tutorial-finish", "finished");
            Close();
        }

        /// <summary>
        /// Closes the screen before invoking the end-ride callback, which may be null.
        /// </summary>
        private void ForceQuitTutorial()
        {
            AnalyticsExtensions.Fire(AnalyticName + "/tutorial-finish", "force-quit");
            Close();
            endRide?.Invoke();
        }

        /// <summary>
        /// The message box and highlight start hidden until a message step shows them. Clicks on
        /// the background reach EmptySpaceClick instead of the screen below.
        /// </summary>
        protected override void LoadViews()
        {
            base.LoadViews();
            messageRect = root.AssertQ("MessageRect");
            messageRectTitle = messageRect.AssertQ<Label>("Title");
            messageRectText = messageRect.AssertQ<Label>("Text");
            elementHighlight = root.AssertQ("ElementHighlight");
            endBox = root.AssertQ("EndBox");
            endButton = endBox.AssertQ<Button>("EndButton");

            messageRect.SetDisplay(false);
            elementHighlight.SetDisplay(false);

            endButton.Clicked(ShowEndDialog);
            root.AssertQ("ScreenBackground").Clicked(EmptySpaceClick);
        }

        /// <summary>
        /// The fixed toast id lets repeated background clicks reuse one visible toast instead of
        /// stacking copies.
        /// </summary>
        private void EmptySpaceClick()
        {
            var id = "TutorialClickAttemptToast";

            if (Toast.IsShown(id))
            {
                return;
            }

            var toast = new Toast(I18n.Get("TutorialClickAttemptToast"), ToastStyle.Info)
            {
                Id = id
            };
            toast.Show();
        }

        /// <summary>
        /// Makes the end button the default navigation target, because the tutorial has no other
        /// controls of its own.
        /// </summary>
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = endButton;
        }

        /// <summary>
        /// Escape asks for confirmation and does not close the tutorial directly.
        /// </summary>
        public override void OnEscape()
        {
            ShowEndDialog();
        }
    }
}
