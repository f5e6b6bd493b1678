/*
 * Runs a guided tour overlay on top of another screen: an intro panel, then a list of steps built
 * from the user profile, then an outro panel. Each frame, Update asks the current step for its
 * target on the topmost other screen and measures it in this screen's root coordinates, from
 * either a UI Toolkit element or a legacy canvas RectTransform. It then cuts a hole in four dim
 * panels, outlines the target and places the message box with a pointer arrow. On click steps, a
 * transparent mock button covers the target; clicking it forwards the click to the real target and
 * advances. currentIndex is the shared state: -1 means intro and any value at or past the step
 * count means outro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Onboarding;
using Sydenor.Backend.QuestLog.Actions;
using Sydenor.Backend.User;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using SoldeTia.Bff.Model.Requests;
using Caliburn.Micro;

namespace Sydenor.UI.UIToolkit.DashboardTutorial
{
    public class DashboardTutorialScreen : UitkScreen, IScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Added to MessageToTargetGap so the message box clears the target by both the gap and the
        /// arrow. It is also the corner radius when a target has neither a legacy view nor an
        /// element.
        /// </summary>
        private const float PointerArrowSize = 32f;
        private const float MessageToTargetGap = 24f;
        private const int FallbackHighlightCornerRadius = 32;
        /// <summary>
        /// Padding around the target for the highlight frame. Example: target at (50,200) sized
        /// 100x40 gives a frame at (38,188) sized 124x64.
        /// </summary>
        private const int HighlightOutlineOffset = 12;
        /// <summary>
        /// Used for the frame when a step asks for an extended outline; the dim hole then grows by
        /// HighlightOutlineOffset, so the hole always sits 12 inside the frame.
        /// </summary>
        private const int ExtendedHighlightOutlineOffset = 24;

        /// <summary>
        /// Rebuilt by Init. Indices outside 0..Count-1 make CurrentStep null, which keeps Update
        /// idle during the intro and outro.
        /// </summary>
        private readonly List<DashboardTutorialStep> steps = new();
        private int currentIndex = -1;

        public event Action Finished;

        int? IScreen.SortingOverride => ScreenOrder.TutorialScreen;
        bool IScreen.NeverPop => true;

        public override string AnalyticName => "dashboard-tutorial";

        private DashboardTutorialStep CurrentStep => steps.ElementAtOrDefault(currentIndex);

        /// <summary>
        /// The four dim panels frame a rectangular hole around the target; gradient replaces them
        /// when there is no measurable target.
        /// </summary>
        private VisualElement dimTop;
        private VisualElement dimBottom;
        private VisualElement dimLeft;
        private VisualElement dimRight;
        private VisualElement gradient;
        private VisualElement elementHighlight;
        private Button mockButton;
        private VisualElement messageRect;
        private VisualElement orthogonalPointer;
        private VisualElement diagonalPointer;
        private Label titleLabel;
        private Label descriptionLabel;
        private Button nextButton;
        private VisualElement initialPanel;
        private Button exploreButton;
        private Button takeTourButton;
        private VisualElement outroPanel;
        private Button outroButton;
        private LottieImage outroAnimation;
        private IQuestLogActionReporter questLogActionReporter;

        /// <summary>
        /// Depends on the views queried in LoadViews, which is why LoadViews calls it last.
        /// </summary>
        private void Init()
        {
            steps.Clear();
            steps.AddRange(DashboardTutorialStepsFactory.Create(IoC.Get<IUserProfileManager>()));
            currentIndex = -1;
            ShowInitialView();
        }

        private void ShowInitialView()
        {
            HideHighlight();
            gradient.SetDisplay(false);
            messageRect.SetDisplay(false);
            outroPanel.SetDisplay(false);
            initialPanel.SetDisplay(true);
        }

        /// <summary>
        /// NextStep moves currentIndex from -1 to 0, so the tour starts at the first step.
        /// </summary>
        private void StartTour()
        {
            initialPanel.SetDisplay(false);
            NextStep();
        }

        protected override void Awake()
        {
            base.Awake();
            KeepActive = true;
            IsOverlayScreen = true;
            questLogActionReporter = IoC.Get<IQuestLogActionReporter>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            dimTop = root.AssertQ("DimTop");
            dimBottom = root.AssertQ("DimBottom");
            dimLeft = root.AssertQ("DimLeft");
            dimRight = root.AssertQ("DimRight");
            gradient = root.AssertQ("Gradient");
            elementHighlight = root.AssertQ("ElementHighlight");
            mockButton = root.AssertQ<Button>("FakeClickButton");
            // The label is a lambda so it reports the step index at click time rather than at load
            // time.
            mockButton.Clicked(OnMockButtonClick, () => $"continue/element-click/step/{currentIndex}");

            messageRect = root.AssertQ("MessageRect");
            orthogonalPointer = messageRect.AssertQ("OrthogonalPointer");
            diagonalPointer = messageRect.AssertQ("DiagonalPointer");
            titleLabel = messageRect.AssertQ<Label>("Title");
            descriptionLabel = messageRect.AssertQ<Label>("Description");
            nextButton = messageRect.AssertQ<Button>("NextButton");
            nextButton.Clicked(NextStep, () => $"continue/next-step/step/{currentIndex}");

            initialPanel = root.AssertQ("InitialPanel");
            exploreButton = initialPanel.AssertQ<Button>("ExploreButton");
            takeTourButton = initialPanel.AssertQ<Button>("TakeTourButton");
            takeTourButton.Clicked(StartTour, "start");
            exploreButton.Clicked(CompleteTutorial, "skip");

            outroPanel = root.AssertQ("OutroPanel");
            outroButton = outroPanel.AssertQ<Button>("OutroButton");
            outroButton.Clicked(CompleteTutorial, "finish");
            outroAnimation = outroPanel.AssertQ<LottieImage>("OutroAnimation");

            Init();
        }

        /// <summary>
        /// Also called from Update to skip steps whose target is hidden. With an empty step list,
        /// the first call goes straight to the outro.
        /// </summary>
        public void NextStep()
        {
            currentIndex++;
            if (currentIndex >= steps.Count)
            {
                ShowOutroView();
                return;
            }

            ShowStep(CurrentStep);
        }

        private void ShowOutroView()
        {
            // The report is started without awaiting its result, so the outro appears immediately.
            questLogActionReporter.ReportAsync(AppAction.AppTourFinished).AsyncCall();
            HideHighlight();
            gradient.SetDisplay(false);
            messageRect.SetDisplay(false);
            initialPanel.SetDisplay(false);
            // Switches the dashboard underneath to the route tab while the outro panel covers it.
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.RouteTab));
            outroPanel.SetDisplay(true);
            outroAnimation.Play();
            Focus(outroButton, false);
        }

        /// <summary>
        /// Both the intro skip button and the outro finish button end here. The completion flag is
        /// saved before Finished is raised and the screen closes.
        /// </summary>
        private void CompleteTutorial()
        {
            IoC.Get<IOnboardingManager>().SaveDashboardTutorialCompleted();
            Finished?.Invoke();
            Close();
        }

        /// <summary>
        /// Clears any previous highlight. For steps with a target, Update redraws it on later
        /// frames once the target can be measured.
        /// </summary>
        private void ShowStep(DashboardTutorialStep step)
        {
            HideHighlight();
            gradient.SetDisplay(false);
            initialPanel.SetDisplay(false);
            outroPanel.SetDisplay(false);

            // Click steps hide Next, so they can only advance through the mock button over the
            // target.
            var showNextButton = step is not DashboardTutorialClickStep;
            SetMessageContent(step, showNextButton);
            messageRect.SetDisplay(true);

            // A step without a target gets the full gradient and the bottom message placement
            // instead of a dim hole.
            if (step.GetHighlightedView == null)
            {
                AlignMessage(null, step);
                gradient.SetDisplay(true);
            }

            // Scrolling happens before Update measures the target, so the measured rect reflects
            // the scrolled position.
            ScrollToHighlightedIfNeeded(step);
        }

        private void SetMessageContent(DashboardTutorialStep step, bool showNextButton)
        {
            var title = step.Title;
            var description = step.Description;

            titleLabel.SetTextOrHide(title);
            descriptionLabel.SetTextOrHide(description);
            nextButton.SetDisplay(showNextButton);

            if (showNextButton)
            {
                // Focus is queued on the button's scheduler rather than called directly, so it
                // runs on a later tick after the button is displayed again.
                nextButton.schedule.Execute(() => Focus(nextButton, false));
            }
        }

        /// <summary>
        /// Runs every frame so the highlight follows the target as it moves, resizes or scrolls.
        /// Order matters: look up the target, handle an empty target, skip hidden targets, measure,
        /// then draw the hole, frame, mock button and message from the same rect.
        /// </summary>
        protected override void Update()
        {
            var step = CurrentStep;
            if (step?.GetHighlightedView == null)
            {
                return;
            }

            var targetView = GetHighlightTarget(step);
            if (targetView.IsEmpty)
            {
                // Steps flagged to skip advance; others fall back to the gradient until the target
                // appears.
                if (step.SkipWhenHighlightedViewIsNotVisible)
                {
                    NextStep();
                }
                else
                {
                    gradient.SetDisplay(true);
                    HideHighlight();
                }

                return;
            }

            // Only one step is skipped per frame, since NextStep runs and this frame returns.
            if (step.SkipWhenHighlightedViewIsNotVisible && !IsHighlightVisible(targetView))
            {
                NextStep();
                return;
            }

            // Measuring fails before first layout, when the element is detached or when a legacy
            // rect has zero area; the gradient covers the screen until it succeeds.
            if (!TryGetHighlightRect(targetView, out var rect))
            {
                gradient.SetDisplay(true);
                HideHighlight();
                return;
            }

            gradient.SetDisplay(false);
            ApplyDimHole(rect, step.ExtendedOutline);
            DisplayTargetHighlight(targetView, rect, step.ExtendedOutline);
            DisplayMockButton(rect, step is DashboardTutorialClickStep);
            AlignMessage(rect, step);
        }

        private DashboardTutorialStep.TargetView GetHighlightTarget(DashboardTutorialStep step)
        {
            // Targets are looked up on the topmost screen other than this overlay. A missing
            // delegate or a null result gives a TargetView with both parts null.
            return step?.GetHighlightedView?.Invoke(Screens.GetScreen(x => x != this)) ?? new DashboardTutorialStep.TargetView(null, null);
        }

        /// <summary>
        /// Legacy is checked first. An element counts as visible only if it is visible, displayed
        /// up its hierarchy and has at least one dimension above zero; for example, width 0 and
        /// height 30 still counts.
        /// </summary>
        private bool IsHighlightVisible(DashboardTutorialStep.TargetView targetView)
        {
            if (targetView.Legacy != null)
            {
                return targetView.Legacy.ActiveInHierarchy;
            }

            if (targetView.Element != null)
            {
                return targetView.Element.visible && targetView.Element.GetDisplayInHierarchy()
                                                  && (targetView.Element.layout.width > float.Epsilon
                                                      || targetView.Element.layout.height > float.Epsilon);
            }

            return false;
        }

        /// <summary>
        /// Element is checked before Legacy here, so a TargetView with both set is measured from
        /// its element.
        /// </summary>
        private bool TryGetHighlightRect(DashboardTutorialStep.TargetView targetView, out Rect rect)
        {
            if (targetView.Element != null)
            {
                return TryGetElementRect(targetView.Element, out rect);
            }

            if (targetView.Legacy != null)
            {
                return TryGetLegacyRect(targetView.Legacy, out rect);
            }

            rect = default;
            return false;
        }

        /// <summary>
        /// layout is in parent space, so it is converted to root space. NaN width means the element
        /// has not been laid out yet.
        /// </summary>
        private bool TryGetElementRect(VisualElement element, out Rect rect)
        {
            rect = default;
            if (element.parent == null || float.IsNaN(element.layout.width))
            {
                return false;
            }

            rect = element.parent.ChangeCoordinatesRelatively(root, element.layout);
            return true;
        }

        /// <summary>
        /// Converts the legacy RectTransform's world corners into panel coordinates. Corner 1 is
        /// top-left and corner 3 is bottom-right, per Unity's GetWorldCorners order.
        /// </summary>
        private bool TryGetLegacyRect(UIRect legacy, out Rect rect)
        {
            rect = default;
            if (legacy?.RectTransform == null || root?.panel == null)
            {
                return false;
            }

            var corners = new Vector3[4];
            legacy.RectTransform.GetWorldCorners(corners);
            var canvas = legacy.GetComponentInParent<Canvas>();
            // Overlay canvases already have world positions in screen pixels, so no camera is
            // needed there.
            var camera = canvas != null && canvas.renderMode != RenderMode.ScreenSpaceOverlay ? canvas.worldCamera : null;
            Vector2 ToPanel(Vector3 world)
            {
                var screen = camera == null ? new Vector2(world.x, world.y) : RectTransformUtility.WorldToScreenPoint(camera, world);
                // Screen y grows upward but panel y grows downward. Example: with Screen.height
                // 1000, screen point (100,700) becomes (100,300) before panel scaling.
                var uiScreen = new Vector2(screen.x, Screen.height - screen.y);
                return RuntimePanelUtils.ScreenToPanel(root.panel, uiScreen);
            }

            var origin = ToPanel(corners[1]);
            var end = ToPanel(corners[3]);
            // Min and Abs keep the rect valid even if the two corners arrive in swapped order.
            var left = Mathf.Min(origin.x, end.x);
            var top = Mathf.Min(origin.y, end.y);
            rect = new Rect(left, top, Mathf.Abs(end.x - origin.x), Mathf.Abs(end.y - origin.y));
            return rect.width > float.Epsilon && rect.height > float.Epsilon;
        }

        /// <summary>
        /// The top and bottom panels span the full width; the left and right panels span only the
        /// hole's height, so no area is dimmed twice. Example: root 1000x800, rect
        /// (200,300,100,50), offset 0 gives top height 300, bottom at y 350 with height 450, left
        /// (0,300,200,50) and right (300,300,700,50).
        /// </summary>
        private void ApplyDimHole(Rect rect, bool extendedOutline)
        {
            var rootRect = root.contentRect;
            dimTop.SetDisplay(true);
            dimBottom.SetDisplay(true);
            dimLeft.SetDisplay(true);
            dimRight.SetDisplay(true);

            var outlineOffset = extendedOutline ? HighlightOutlineOffset : 0;
            // Mathf.Max clamps panel sizes to zero when the target runs past a root edge.
            SetRect(dimTop, new Rect(0, 0, rootRect.width, Mathf.Max(0, rect.yMin - outlineOffset)));
            SetRect(dimBottom, new Rect(0, rect.yMax + outlineOffset, rootRect.width, Mathf.Max(0, rootRect.height - rect.yMax - outlineOffset)));
            SetRect(dimLeft, new Rect(0, rect.yMin - outlineOffset, Mathf.Max(0, rect.xMin - outlineOffset), rect.height + outlineOffset + outlineOffset));
            SetRect(dimRight, new Rect(rect.xMax + outlineOffset, rect.yMin - outlineOffset, Mathf.Max(0, rootRect.width - rect.xMax - outlineOffset), rect.height + outlineOffset + outlineOffset));
        }

        /// <summary>
        /// Each frame radius is the target radius plus the offset, so the frame stays concentric.
        /// Example: an element radius of 8 with offset 12 gives 20.
        /// </summary>
        private void DisplayTargetHighlight(DashboardTutorialStep.TargetView targetView, Rect rect, bool extendedOutline)
        {
            elementHighlight.SetDisplay(true);
            var outlineOffset = extendedOutline ? ExtendedHighlightOutlineOffset : HighlightOutlineOffset;
            SetRect(elementHighlight, new Rect(
                rect.xMin - outlineOffset,
                rect.yMin - outlineOffset,
                rect.width + outlineOffset + outlineOffset,
                rect.height + outlineOffset + outlineOffset));

            if (targetView.Legacy is UIView view)
            {
                // CornerRadius components map as x top-left, y top-right, z bottom-right and w
                // bottom-left.
                elementHighlight.style.borderTopLeftRadius = view.CornerRadius.x + outlineOffset;
                elementHighlight.style.borderTopRightRadius = view.CornerRadius.y + outlineOffset;
                elementHighlight.style.borderBottomRightRadius = view.CornerRadius.z + outlineOffset;
                elementHighlight.style.borderBottomLeftRadius = view.CornerRadius.w + outlineOffset;
            }
            else if (targetView.Element != null)
            {
                elementHighlight.style.borderTopLeftRadius = targetView.Element.resolvedStyle.borderTopLeftRadius + outlineOffset;
                elementHighlight.style.borderTopRightRadius = targetView.Element.resolvedStyle.borderTopRightRadius + outlineOffset;
                elementHighlight.style.borderBottomRightRadius = targetView.Element.resolvedStyle.borderBottomRightRadius + outlineOffset;
                elementHighlight.style.borderBottomLeftRadius = targetView.Element.resolvedStyle.borderBottomLeftRadius + outlineOffset;
            }
            else
            {
                elementHighlight.style.borderTopLeftRadius = PointerArrowSize;
                elementHighlight.style.borderTopRightRadius = PointerArrowSize;
                elementHighlight.style.borderBottomLeftRadius = PointerArrowSize;
                elementHighlight.style.borderBottomRightRadius = PointerArrowSize;
            }
        }

        /// <summary>
        /// Covers the exact target rect, not the outlined frame, so only clicks on the target
        /// itself advance.
        /// </summary>
        private void DisplayMockButton(Rect elementRect, bool isClickStep)
        {
            mockButton.SetDisplay(isClickStep);
            if (!isClickStep)
            {
                return;
            }

            SetRect(mockButton, elementRect);
            // resolvedStyle holds the last resolved values, so radii set on the frame this frame
            // reach the button on a later frame; Update reapplies them every frame.
            mockButton.style.borderTopLeftRadius = elementHighlight.resolvedStyle.borderTopLeftRadius;
            mockButton.style.borderTopRightRadius = elementHighlight.resolvedStyle.borderTopRightRadius;
            mockButton.style.borderBottomLeftRadius = elementHighlight.resolvedStyle.borderBottomLeftRadius;
            mockButton.style.borderBottomRightRadius = elementHighlight.resolvedStyle.borderBottomRightRadius;
            // Runs every frame while a click step is shown, keeping focus on the mock button.
            Focus(mockButton, false);
        }

        /// <summary>
        /// Classifies the target by screen region. It is left if its right edge is within 40% of
        /// the width, right if its left edge is past 60%, above if its bottom is in the upper half
        /// and below if its top is in the lower half. Example: root 1000x800, target
        /// (50,60,200,100) is left and above, so the message gets left 306 and top 216 with a
        /// top-left pointer.
        /// </summary>
        private void AlignMessage(Rect? rect, DashboardTutorialStep step)
        {
            void Anchor(StyleLength left, StyleLength top, StyleLength right, StyleLength bottom)
            {
                messageRect.style.left = left;
                messageRect.style.top = top;
                messageRect.style.right = right;
                messageRect.style.bottom = bottom;
            }

            orthogonalPointer.SetDisplay(false);
            diagonalPointer.SetDisplay(false);

            if (rect == null)
            {
                AlignMessageWithoutTarget();
                return;
            }

            var rootRect = root.contentRect;
            var targetRect = rect.Value;
            // 24 + 32 = 56 units between the target edge and the message box.
            var gap = MessageToTargetGap + PointerArrowSize;
            var messageWidth = messageRect.layout.width;
            var messageHeight = messageRect.layout.height;
            var targetIsOnLeft = targetRect.xMax <= rootRect.width * 0.4f;
            var targetIsOnRight = targetRect.xMin >= rootRect.width * 0.6f;
            var targetIsAbove = targetRect.yMax <= rootRect.height * 0.5f;
            // A target straddling the vertical middle is neither above nor below. On the left or
            // right it gets a side placement, vertically centred on the target.
            var targetIsBelow = targetRect.yMin >= rootRect.height * 0.5f;
            Vector2 pointerDirection;

            if (targetIsOnLeft && targetIsAbove)
            {
                pointerDirection = new Vector2(-1, -1);
                Anchor(targetRect.xMax + gap, targetRect.yMax + gap, StyleKeyword.None, StyleKeyword.None);
            }
            else if (targetIsOnRight && targetIsAbove)
            {
                pointerDirection = new Vector2(1, -1);
                Anchor(StyleKeyword.None, targetRect.yMax + gap, rootRect.width - targetRect.xMin + gap, StyleKeyword.None);
            }
            else if (targetIsOnLeft && targetIsBelow)
            {
                pointerDirection = new Vector2(-1, 1);
                Anchor(targetRect.xMax + gap, StyleKeyword.None, StyleKeyword.None, rootRect.height - targetRect.yMin + gap);
            }
            else if (targetIsOnRight && targetIsBelow)
            {
                pointerDirection = new Vector2(1, 1);
                Anchor(StyleKeyword.None, StyleKeyword.None, rootRect.width - targetRect.xMin + gap, rootRect.height - targetRect.yMin + gap);
            }
            else if (targetIsOnLeft)
            {
                pointerDirection = Vector2.left;
                Anchor(targetRect.xMax + gap, targetRect.center.y - (messageHeight / 2f), StyleKeyword.None, StyleKeyword.None);
            }
            else if (targetIsOnRight)
            {
                pointerDirection = Vector2.right;
                Anchor(StyleKeyword.None, targetRect.center.y - (messageHeight / 2f), rootRect.width - targetRect.xMin + gap, StyleKeyword.None);
            }
            else if (targetRect.center.y < rootRect.height * 0.5f)
            {
                if (rootRect.height - targetRect.yMax < 240f)
                {
                    AlignMessageWithoutTarget();
                    return;
                }

                pointerDirection = Vector2.down;
                Anchor(targetRect.center.x - (messageWidth / 2f), targetRect.yMax + gap, StyleKeyword.None, StyleKeyword.None);
            }
            else
            {
                if (targetRect.yMin < 240f)
                {
                    AlignMessageWithoutTarget();
                    return;
                }

                pointerDirection = Vector2.up;
                Anchor(targetRect.center.x - (messageWidth / 2f), StyleKeyword.None, StyleKeyword.None, rootRect.height - targetRect.yMin + gap);
            }

            AlignPointer(pointerDirection);
        }

        /// <summary>
        /// Clears left, top and right so only bottom applies, 40 units from the bottom edge.
        /// </summary>
        private void AlignMessageWithoutTarget()
        {
            messageRect.style.left = StyleKeyword.None;
            messageRect.style.top = StyleKeyword.None;
            messageRect.style.right = StyleKeyword.None;
            messageRect.style.bottom = 40f;
        }

        /// <summary>
        /// Pins the arrow to the message box side or corner facing the target and rotates it.
        /// Example: Vector2.left (-1,0) sets left 0 and rotates 270; Vector2.down (0,-1) is used
        /// when the message sits below the target, so the arrow goes on top with rotation 0.
        /// </summary>
        private void AlignPointer(Vector2 direction)
        {
            if (direction == Vector2.zero)
            {
                return;
            }

            if (direction.x != 0 && direction.y != 0)
            {
                diagonalPointer.SetDisplay(true);
                diagonalPointer.style.top = direction.y == -1 ? 0 : StyleKeyword.None;
                diagonalPointer.style.bottom = direction.y == 1 ? 0 : StyleKeyword.None;
                diagonalPointer.style.left = direction.x == -1 ? 0 : StyleKeyword.None;
                diagonalPointer.style.right = direction.x == 1 ? 0 : StyleKeyword.None;
                diagonalPointer.style.rotate = new Rotate((direction.x, direction.y) switch
                {
                    (-1, -1) => 0,
                    (1, -1) => 90,
                    (1, 1) => 180,
                    (-1, 1) => 270,
                    _ => 0
                });
            }
            else
            {
                orthogonalPointer.SetDisplay(true);
                orthogonalPointer.style.top = direction.y == -1 ? 0 : StyleKeyword.None;
                orthogonalPointer.style.bottom = direction.y == 1 ? 0 : StyleKeyword.None;
                orthogonalPointer.style.left = direction.x == -1 ? 0 : StyleKeyword.None;
                orthogonalPointer.style.right = direction.x == 1 ? 0 : StyleKeyword.None;
                orthogonalPointer.style.rotate = new Rotate((direction.x, direction.y) switch
                {
                    (0, -1) => 0,
                    (1, 0) => 90,
                    (0, 1) => 180,
                    (-1, 0) => 270,
                    _ => 0
                });
            }
        }

        /// <summary>
        /// Re-queries the target instead of caching it, so the click reaches whatever the step
        /// resolves to right now.
        /// </summary>
        private void OnMockButtonClick()
        {
            var step = CurrentStep;
            if (step == null)
            {
                return;
            }

            ForwardClick(GetHighlightTarget(step));
            NextStep();
        }

        /// <summary>
        /// UI Toolkit targets get focus, then a navigation submit event on a later tick. Legacy
        /// targets get a pointer click through the current EventSystem. If neither applies, no
        /// click is forwarded, but the step still advances.
        /// </summary>
        private void ForwardClick(DashboardTutorialStep.TargetView targetView)
        {
            if (targetView.Element != null)
            {
                targetView.Element.Focus();
                targetView.Element.schedule.Execute(() =>
                    {
                        targetView.Element.SendEvent(NavigationSubmitEvent.GetPooled());
                    })
                    .ExecuteLater(0);
                return;
            }

            if (targetView.Legacy != null && EventSystem.current != null)
            {
                ExecuteEvents.Execute(targetView.Legacy.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>
        /// Only UI Toolkit element targets are scrolled. Every ScrollView ancestor is scrolled, not
        /// just the nearest, and the margins grow with the message box height.
        /// </summary>
        private void ScrollToHighlightedIfNeeded(DashboardTutorialStep step)
        {
            if (!step.ScrollToHighlightedView)
            {
                return;
            }

            var highlightedView = GetHighlightTarget(step);
            if (highlightedView.Element == null)
            {
                return;
            }

            try
            {
                for (var p = highlightedView.Element.parent; p != null; p = p.parent)
                {
                    if (p is not ScrollView scroll)
                    {
                        continue;
                    }

                    scroll.ScrollToWithMargin(highlightedView.Element, Vector2.one * (messageRect.resolvedStyle.height + 70f), Vector2.one * 120f);
                }
            }
            catch (Exception ex)
            {
                // A failed scroll is logged and the step is still shown.
                Log.Warn(ex, "Scroll to highlighted element failed!");
            }
        }

        /// <summary>
        /// Leaves the message box alone; callers hide or show it separately.
        /// </summary>
        private void HideHighlight()
        {
            dimTop.SetDisplay(false);
            dimBottom.SetDisplay(false);
            dimLeft.SetDisplay(false);
            dimRight.SetDisplay(false);
            elementHighlight.SetDisplay(false);
            mockButton.SetDisplay(false);
            diagonalPointer.SetDisplay(false);
            orthogonalPointer.SetDisplay(false);
        }

        /// <summary>
        /// Positions absolutely from left, top, width and height. Right and bottom are reset so
        /// anchors set elsewhere cannot stretch the element.
        /// </summary>
        private static void SetRect(VisualElement element, Rect rect)
        {
            element.style.left = rect.xMin;
            element.style.top = rect.yMin;
            element.style.right = StyleKeyword.Null;
            element.style.bottom = StyleKeyword.Null;
            element.style.width = rect.width;
            element.style.height = rect.height;
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Focus order runs through the intro, step, mock and outro buttons; elements that are
            // hidden at the time are not displayed but stay in the chain.
            navigation.Default = takeTourButton
                .Then(exploreButton)
                .Then(nextButton)
                .Then(mockButton)
                .Then(outroButton);

            exploreButton.Navigation(navigation).Left(takeTourButton);
            takeTourButton.Navigation(navigation).Right(exploreButton);
        }
    }
}
