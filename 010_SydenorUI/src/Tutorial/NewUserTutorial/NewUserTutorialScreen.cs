/*
 * Runs a step-by-step tutorial overlay from a NewUserTutorialViewModel. Set stores the model once
 * and shows step 0. NextStep advances the index, and SetStep switches on one of four layer sets
 * (full overlay, outro, focused highlight or gradient), may skip a step whose target is hidden and
 * may scroll to the target. LayoutChildren then places the active layer, and for highlighted steps
 * HighlightTarget measures the target, caches its rect and positions the focus cutout, a
 * transparent click-catcher and the info panel. Start and LayoutChildren read CurrentStep without
 * a null check, so Set must run before them.
 */
using Sydenor.Backend.Network.Zeroconf.Providers.Windows;
using System;
using PeldaRia.Analytics;
using Sydenor.Backend.AnalyticsNew.Common;
using PeldaRia.UI;
using Sydenor.Backend;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Dashboard.Tutorial;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Tutorial;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Scrollers;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public class NewUserTutorialScreen : BaseScreen, IAddressableAnalyticView, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Resources path of the sprite that fills the gradient overlay layer.
        /// </summary>
        private const string BackgroundGradientPath = "Images/Workouts/linear-gradient";
        
        /// <summary>
        /// Sized to the whole screen in LayoutChildren and never toggled, unlike the other layers.
        /// </summary>
        private UIView inputBlockingView;

        /// <summary>
        /// These layers are switched per step in SetStep; only the ones a step's OverlayStyle needs
        /// are active.
        /// </summary>
        private UIView fullOverlayView;
        private UIView outroView;
        private UILottieImage outroAnimationView;
        private OldUserTutorialOverlayView focusOverlayView;
        private UIImage gradientOverlayView;
        private ExtendedTutorialInfoView infoView;
        private SimpleButton transparentButton;

        private SimpleButton closeTutorialButton;
        private SimpleButton completeTutorialButton;
        private SimpleButton outroTutorialButton;

        private UILabel titleLabel;
        private UILabel descriptionLabel;
        private UIImage backgroundImage;

        /// <summary>
        /// Only the first model passed to Set is kept; currentStepIndex starts at 0 and only
        /// NextStep increases it.
        /// </summary>
        private NewUserTutorialViewModel mainTutorialModel;
        private int currentStepIndex;

        /// <summary>
        /// Null until Set has run; afterwards it indexes Steps, which NextStep never moves past the
        /// last entry.
        /// </summary>
        private NewUserTutorialStepViewModel CurrentStep
        {
            get => mainTutorialModel?.Steps[currentStepIndex];
        }

        /// <summary>
        /// Replaced on every shown step with a name built from the step's Name and exposed through
        /// AnalyticPath.
        /// </summary>
        private IAddressableViewAnalyticsData analyticsData;

        /// <summary>
        /// Raised when the last step is passed and the model is not marked IsLast.
        /// </summary>
        public event Action FinishClicked;
        /// <summary>
        /// Raised by the close button, or when the last step is passed and the model is marked
        /// IsLast.
        /// </summary>
        public event Action CompleteTutorialClicked;
        private IUiAnalyticsManager uiAnalyticsManager;

        protected override void Awake()
        {
            base.Awake();
            // Resolved from the Caliburn.Micro IoC container and used for every interaction and
            // view event this screen sends.
            uiAnalyticsManager = Caliburn.Micro.IoC.Get<IUiAnalyticsManager>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            Style = ScreenStyle.Overlay;
            // Initial analytics name, used until SetStep replaces it with the per-step name.
            analyticsData = new ViewAddressableViewAnalyticsData(AnalyticsViewName);

            inputBlockingView = UIView.Create<UIView>(transform);
            inputBlockingView.name = "inputBlockingView";

            focusOverlayView = UIRect.Create<OldUserTutorialOverlayView>(transform, "focusOverlayView");

            fullOverlayView = UIView.Create<UIView>(transform);
            fullOverlayView.name = "fullOverlayView";
            fullOverlayView.BackgroundColor = Colors.Design3.Background.OverlayDialog;

            outroView = UIView.Create<UIView>(transform);
            outroView.name = "outroView";
            outroView.BackgroundColor = Colors.Design3.Background.OverlayDialog;

            // The outro animation and both outro labels are children of outroView, so toggling
            // outroView shows or hides them together.
            outroAnimationView = UIRect.Create<UILottieImage>(outroView.transform);
            outroAnimationView.name = "outroAnimationView";

            outroLabel = LabelFactory.Design3.Create(
                outroView.transform,
                "outroLabel",
                LabelStyles.Display48,
                Colors.Design3.Text.Default,
                I18n.Get("tutorialOutroLabel"));
            outroLabel.Alignment = TextAnchor.MiddleCenter;
            
            outroTitleLabel = LabelFactory.Design3.Create(
                outroView.transform,
                "outroTitleLabel",
                LabelStyles.Display220,
                Colors.Design3.Text.Accent,
                I18n.Get("tutorialOutroTitleLabel"));
            outroTitleLabel.Alignment = TextAnchor.MiddleCenter;

            // On the last step NextStep raises a finish event instead of advancing, so this button
            // ends the tutorial there.
            outroTutorialButton = ButtonFactory.Design3.Create(
                outroView.transform,
                "outroTutorialButton",
                ButtonStyles.Accent.Large,
                I18n.Get("tutorialOutroContinueButton"),
                null,
                false,
                () => NextStep());

            gradientOverlayView = UIRect.Create<UIImage>(transform);
            gradientOverlayView.name = "gradientOverlayView";
            gradientOverlayView.Sprite = UnityEngine.Resources.Load<Sprite>(BackgroundGradientPath);
            gradientOverlayView.Color = Colors.Design3.NonContextual.DarkInkBlue.Default;

            infoView = UIRect.Create<ExtendedTutorialInfoView>(transform);
            infoView.name = "infoView";
            // The info panel's Next button and the transparent button both advance through the
            // same NextStep path.
            infoView.NextButton.Action += NextStep;

            // A clear button laid over the highlighted rect so clicking the target itself
            // advances; it stays inactive until a Focused step enables it.
            transparentButton = UIRect.Create<SimpleButton>(transform);
            transparentButton.name = "transparentButton";
            transparentButton.BackgroundColor = Colors.Clear;
            transparentButton.AddComponent<MouseOverPointer>();
            transparentButton.Action += NextStep;
            transparentButton.Active = false;

            backgroundImage = UIRect.Create<UIImage>(transform);
            backgroundImage.name = "backgroundImage";

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel", LabelStyles.Display40, Colors.Design3.Text.Default);

            descriptionLabel = LabelFactory.Design3.Create(transform, "descriptionLabel", LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            descriptionLabel.Alignment = TextAnchor.MiddleCenter;

            // Leaves the tutorial at once through CloseTutorial, which reports "close" and raises
            // CompleteTutorialClicked.
            closeTutorialButton = ButtonFactory.Design3.Create(
                transform,
                "closeTutorialButton",
                ButtonStyles.TextButton,
                I18n.Get("tutorialExploreOnYourOwnButton").ToUpper(),
                null,
                false,
                () => CloseTutorial());
            closeTutorialButton.Active = false;

            // Despite its name this button only advances to the next step.
            completeTutorialButton = ButtonFactory.Design3.Create(
                transform,
                "completeTutorialButton",
                ButtonStyles.Accent.Large,
                I18n.Get("tutorialTakeTheTourButton"),
                null,
                false,
                () => NextStep());
            completeTutorialButton.Active = false;
        }

        /// <summary>
        /// Sends the close interaction before raising the event, so the analytics call runs even if
        /// a handler tears down the screen.
        /// </summary>
        private void CloseTutorial()
        {
            uiAnalyticsManager.SendAddressableInteraction(this, CloseInteractionName);
            CompleteTutorialClicked?.Invoke();
        }

        public void Set(NewUserTutorialViewModel model)
        {
            // Later calls are ignored entirely, so the step index is not reset by a second model.
            if (mainTutorialModel != null) return;

            mainTutorialModel = model;
            SetStep(CurrentStep);
        }

        /// <summary>
        /// Navigate to the next step of the tutorial
        /// </summary>
        public void NextStep()
        {
            // Not yet last: advance, report "continue", show the step, then send a view event for
            // it. SetStep may call NextStep again to skip a hidden step, so one call can move
            // several steps.
            if (IsLastStep == false)
            {
                currentStepIndex += 1;
                uiAnalyticsManager.SendAddressableInteraction<NewUserTutorialScreen>(this, ContinueInteractionName);
                SetStep(CurrentStep);
                uiAnalyticsManager.SendView<NewUserTutorialScreen>(this);
                return;
            }

            // On the last step the index stays put, so each further call re-raises the chosen
            // event.
            if (mainTutorialModel.IsLast)
            {
                uiAnalyticsManager.SendAddressableInteraction(this, CompleteInteractionName);
                CompleteTutorialClicked?.Invoke();
                return;
            }

            uiAnalyticsManager.SendAddressableInteraction(this, ContinueInteractionName);
            FinishClicked?.Invoke();
        }

        private void SetStep(NewUserTutorialStepViewModel step)
        {
            // Drop the previous step's geometry listener and cached rect so the new step is always
            // laid out, even if its target has the same rect.
            StopTrackingHighlightedElement();
            InvalidateHighlightCache();

            // Hide every Full-style element and the transparent button first; each case below
            // re-enables only what it needs.
            backgroundImage.Active = false;
            titleLabel.Active = false;
            descriptionLabel.Active = false;
            closeTutorialButton.Active = false;
            completeTutorialButton.Active = false;
            transparentButton.Active = false;

            // A Focused step has nothing to cut out without a target, so it is rejected before any
            // layer is switched.
            if (step.OverlayStyle == OverlayStyle.Focused && step.GetHighlightedView == null)
                throw new ArgumentNullException($"In order to use {OverlayStyle.Focused} you need to provide {nameof(step.GetHighlightedView)}");

            switch (step.OverlayStyle)
            {
                case OverlayStyle.Full:
                    focusOverlayView.Active = false;
                    gradientOverlayView.Active = false;
                    fullOverlayView.Active = true;
                    infoView.Active = false;
                    outroView.Active = false;

                    // backgroundImage is enabled here and then overridden just below, so it ends
                    // up visible only when the step has an image path.
                    backgroundImage.Active = true;
                    titleLabel.Active = true;
                    descriptionLabel.Active = true;
                    closeTutorialButton.Active = true;
                    completeTutorialButton.Active = true;

                    backgroundImage.Active = !string.IsNullOrEmpty(step.BackgroundImagePath);
                    backgroundImage.Sprite = UnityEngine.Resources.Load<Sprite>(step.BackgroundImagePath);
                    titleLabel.Text = step.Title;
                    titleLabel.TrimSize();
                    descriptionLabel.Text = step.Description;
                    // The same TrimSize(960) is applied again in LayoutChildren for Full steps.
                    descriptionLabel.TrimSize(960);
                    break;

                case OverlayStyle.Outro:
                    focusOverlayView.Active = false;
                    gradientOverlayView.Active = false;
                    fullOverlayView.Active = false;
                    infoView.Active = false;
                    outroView.Active = true;
                    break;
                 
                case OverlayStyle.Focused:
                    focusOverlayView.Active = true;
                    gradientOverlayView.Active = false;
                    fullOverlayView.Active = false;
                    infoView.Active = true;
                    outroView.Active = false;
                    // The click-catcher is shown unless the step's Hide set contains FakeButton.
                    transparentButton.Active = !step.Hide.Contains(HideView.FakeButton);
                    break;
                
                case OverlayStyle.Gradient:
                    // In Gradient style the focus cutout is shown only when the step supplies a
                    // target.
                    focusOverlayView.Active = step.GetHighlightedView != null;
                    gradientOverlayView.Active = true;
                    fullOverlayView.Active = false;
                    infoView.Active = true;
                    outroView.Active = false;
                    break;
            }

            // when highlighted view is not visible skip to next step
            if (step.GetHighlightedView != null && step.SkipWhenHighlightedViewIsNotVisible)
            {
                // A target counts as hidden when it has neither reference, its UIView is inactive
                // in the hierarchy, or its VisualElement is invisible, not displayed, or has both
                // width and height below float.Epsilon. A 0×100 element still counts as visible.
                var highlightedView = step.GetHighlightedView();
                if ((highlightedView.Uiview == null && highlightedView.VisualElement == null) ||
                    (highlightedView.Uiview != null &&
                     highlightedView.Uiview.ActiveInHierarchy == false) ||
                    (highlightedView.VisualElement != null &&
                     (highlightedView.VisualElement.visible == false ||
                      highlightedView.VisualElement.GetDisplayInHierarchy() == false ||
                      (highlightedView.VisualElement.layout.width < float.Epsilon &&
                       highlightedView.VisualElement.layout.height < float.Epsilon))))
                {
                    // Skips this step; on the last step this raises the finish or complete event
                    // instead. The return skips panel, navigation and analytics setup for the
                    // skipped step.
                    NextStep();
                    return;
                }
            }

            if (step.GetHighlightedView != null && step.ScrollToHighlightedView)
            {
                // Scrolling runs here, before layout, so HighlightTarget later measures the target
                // after it has moved.
                ScrollToHighlighted(step);
            }

            // CurrentStep equals step here because SetStep is only called with CurrentStep.
            infoView.Set(CurrentStep);
            UpdateNavigation();
            analyticsData = new ViewAddressableViewAnalyticsData($"extended_tutorial_{step.Name}");
            // Requests a LayoutChildren pass, which places the layers chosen above.
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Only VisualElement targets are scrolled; a UIView target is left as is.
        /// </summary>
        private void ScrollToHighlighted(NewUserTutorialStepViewModel step)
        {
            try
            {
                var highlightedView = step.GetHighlightedView();
                if (highlightedView.VisualElement != null)
                {
                    var parent = highlightedView.VisualElement.parent;
                    while (parent != null)
                    {
                        // Every ScrollView ancestor scrolls, nested ones included; the margins are
                        // the info panel height plus 70 and 120 on both axes.
                        if (parent is not ScrollView scrollView)
                        {
                            parent = parent.parent;
                            continue;
                        }
                        
                        // layouting is async, better to reference active elements and scroll
                        scrollView.ScrollToWithMargin(highlightedView.VisualElement, Vector2.one * (infoView.Height + 70), Vector2.one * 120);

                        // Keep climbing so outer scroll views also bring the inner one into view.
                        parent = parent.parent;
                    }
                }
            }
            catch (Exception e)
            {
                // A scroll failure is logged and the step is still shown.
                log.Error(e, "Scroll to highlighted element failed!");
            }
        }

        protected override void Start()
        {
            base.Start();

            // Sends the view event for the step that is current when the screen starts.
            uiAnalyticsManager.SendView(this);

            // The outro animation is set up only here, so it depends on the step current at Start;
            // for outro steps BackgroundImagePath names the Lottie asset.
            if (CurrentStep.OverlayStyle == OverlayStyle.Outro)
            {
                try
                {
                    if (string.IsNullOrEmpty(CurrentStep.BackgroundImagePath) == false)
                    {
                        outroAnimationView.Active = true;
                        // Rendered at the screen size, with Width and Height truncated to int.
                        outroAnimationView.SetAnimationAsset(CurrentStep.BackgroundImagePath,
                            (int)Width,
                            (int)Height);
                        outroAnimationView.Play();
                    }
                    else
                    {
                        outroAnimationView.Active = false;
                    }
                }
                catch (Exception e)
                {
                    // A failed animation is logged and the outro text and button stay usable.
                    log.Error(e, "Play outro lottie animation failed!");
                }
            }
        }

        /// <summary>
        /// UpdateNavigation does nothing while this is null.
        /// </summary>
        protected UINavigation navigation;

        protected void UpdateNavigation()
        {
            if (navigation == null)
                return;

            if (CurrentStep == null)
                return;

            // Old nodes are removed so only the current step's controls can be reached.
            navigation.Deselect();
            navigation.Clear();

            Node defaultNode;

            switch (CurrentStep.OverlayStyle)
            {
                // Full: the two buttons are linked to each other for left/right moves, and "take
                // the tour" is the default.
                case OverlayStyle.Full:
                    var completeTutorialNode =
                        navigation.Add(completeTutorialButton.ButtonComponent, tabNavigation: true);
                    var closeTutorialNode = navigation.Add(closeTutorialButton.ButtonComponent, tabNavigation: true);

                    completeTutorialNode.Left(closeTutorialNode);
                    closeTutorialNode.Right(completeTutorialNode);

                    navigation.Default = completeTutorialNode;
                    break;
                case OverlayStyle.Gradient:
                    defaultNode = navigation.Add(infoView.NextButton.ButtonComponent,
                        tabNavigation: true);
                    navigation.Default = defaultNode;
                    break;
                case OverlayStyle.Focused:
                    // With the Next button hidden, the transparent click-catcher becomes the
                    // default so the step can still be advanced without a pointer.
                    if (infoView.NextButton.Hidden)
                    {
                        defaultNode = navigation.Add(transparentButton.ButtonComponent,
                            tabNavigation: true);
                        navigation.Default = defaultNode;
                    }
                    else
                    {
                        defaultNode = navigation.Add(infoView.NextButton.ButtonComponent,
                            tabNavigation: true);    
                        navigation.Default = defaultNode;
                    }

                    break;
                case OverlayStyle.Outro:
                    defaultNode = navigation.Add(outroTutorialButton.ButtonComponent, tabNavigation: true);
                    navigation.Default = defaultNode;
                    break;
            }

            // Rebuilds the links once all nodes for this step are added.
            navigation.UpdateTopology();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            inputBlockingView.Size = Size;

            // Screens under 800 tall get wider panels and tighter spacing in the cases below.
            bool smallHeight = Height < 800;

            // Full-screen layers follow the screen size on every layout pass.
            outroView.Size = Size;
            outroAnimationView.Size = Size;
            fullOverlayView.Size = Size;
            gradientOverlayView.Size = Size;
            focusOverlayView.Size = Size;

            switch (CurrentStep.OverlayStyle)
            {
                case OverlayStyle.Gradient:
                    // We smash in infoview size here, to have proper height before fit to content.
                    infoView.Width = Width * (smallHeight ? 0.8f : 0.6f);
                    infoView.SetPreferredHeight();
                    infoView.CenterX = Width / 2;
                    infoView.Bottom = Height - InfoViewOffset;

                    if (CurrentStep.GetHighlightedView != null)
                        HighlightTarget(false);

                    break;
                case OverlayStyle.Focused:
                    if (IsLastStep)
                    {
                        // The last Focused step uses the panel's own last-step size instead of a
                        // width share.
                        infoView.SetLastStepPrefferedSize();
                    }
                    else
                    {
                        // We smash in infoview size here, to have proper height before fit to content.
                        infoView.Width = Width * (smallHeight ? 0.6f : 0.4f);
                        infoView.SetPreferredHeight();
                    }

                    if (CurrentStep.GetHighlightedView != null)
                        HighlightTarget(true);

                    break;
                case OverlayStyle.Full:
                    // The two buttons sit 24 apart around the centre line, 84 (or 35) above the
                    // bottom. The description, title and image then stack upward from them.
                    completeTutorialButton.Right = Width / 2 - 12;
                    closeTutorialButton.Left = Width / 2 + 12;
                    closeTutorialButton.Bottom = Height - (smallHeight ? 35 : 84);
                    completeTutorialButton.CenterY = closeTutorialButton.CenterY;

                    descriptionLabel.TrimSize(960);
                    descriptionLabel.CenterX = Width / 2;
                    descriptionLabel.Bottom = closeTutorialButton.Top - (smallHeight ? 24 : 48);

                    titleLabel.TrimSize();
                    titleLabel.CenterX = Width / 2;
                    titleLabel.Bottom = descriptionLabel.Top - 38;

                    // Image height is capped by 55% of the screen and by the space above the title
                    // minus 24, and width follows the 940:560 ratio. E.g. Height 1080 with title
                    // top 700: min(594, 676) = 594, ratio 1.0607, width ≈ 997.
                    var maxImageHeight = Mathf.Min(Height * 0.55f, titleLabel.Top - 24);
                    var heightRatio = maxImageHeight / 560; // 560 is base height for image set (SVG for rive)
                    backgroundImage.Size = new Vector2(940f * heightRatio, maxImageHeight);
                    backgroundImage.CenterX = Width / 2;
                    backgroundImage.Bottom = titleLabel.Top - (smallHeight ? 24 : 48);
                    break;

                case OverlayStyle.Outro:
                    // Centres the button horizontally at the same bottom gap as the Full style
                    // buttons.
                    outroTutorialButton.Left = Width / 2 - outroTutorialButton.Width / 2;
                    outroTutorialButton.Bottom = Height - (smallHeight ? 35 : 84);

                    outroLabel.CenterX = Width / 2;
                    outroTitleLabel.CenterX = Width / 2;
                    
                    // The vertical block size counts both label heights plus a 16 gap and is
                    // centred on half the screen height.
                    var titleHeight = outroTitleLabel.Height;
                    var labelHeight = outroLabel.Height;
                    var totalHeight = titleHeight + 16 + labelHeight;
                    var centerY = Height / 2f;

                    // Center both labels in the available space
                    outroLabel.CenterY = centerY - totalHeight / 2 + titleHeight / 2;
                    outroTitleLabel.CenterY = centerY + totalHeight / 2 - labelHeight / 2;
                    break;
            }
        }

        /// <summary>
        /// alignInfoView is true only for Focused steps; Gradient steps keep the panel where
        /// LayoutChildren put it.
        /// </summary>
        private void HighlightTarget(bool alignInfoView)
        {
            try
            {
                Vector2 highlightedViewPosition = default;
                global::PeldaRia.UI.UIScreen uiscreen = default;
                var highlightedViewTuple = CurrentStep.GetHighlightedView();
                var highlightedView = highlightedViewTuple.Uiview;

                // The target may not exist yet; another layout pass is requested so the highlight
                // is retried later.
                if (highlightedView == null && highlightedViewTuple.VisualElement == null)
                {
                    log.Warn("Highlighted view in tutorial is null, skipping layout. Step {TutorialStep}",
                        CurrentStep.Name);
                    // Try again in the future
                    NeedsLayoutChildren = true;
                    return;
                }

                Rect viewRect;
                if (highlightedView != null)
                {
                    // Prefers the position on screen and falls back to the local Position when
                    // that cannot be resolved.
                    if (highlightedView.TryGetPositionOnScreen(out highlightedViewPosition, out uiscreen) == false)
                    {
                        highlightedViewPosition = highlightedView.Position;
                    }
                    viewRect = new Rect(highlightedViewPosition, highlightedView.Size);
                }
                else
                {
                    // UI Toolkit targets use worldBound and are tracked, so their later geometry
                    // changes trigger a relayout.
                    viewRect = highlightedViewTuple.VisualElement.worldBound;
                    TrackHighlightedElement(highlightedViewTuple.VisualElement);
                }

                // skip the same rect
                if (RectApproximatelyEqual(viewRect, lastHighlightRect) &&
                    Vector2ApproximatelyEqual(Size, lastHighlightOverlaySize))
                {
                    if (alignInfoView)
                    {
                        InfoViewPosition(transparentButton);
                    }

                    return;
                }

                // Cache what was applied so the next pass can detect an unchanged target.
                lastHighlightRect = viewRect;
                lastHighlightOverlaySize = Size;
                focusOverlayView.OutlineSize = CurrentStep.HighlightGlowSize;
                focusOverlayView.Outset = CurrentStep.HighlightOutset;
                focusOverlayView.CornerRadiusOverride = CurrentStep.CornerRadiusOverride;
                focusOverlayView.Set(viewRect);

                // Pivot (0,1) makes Position the top-left corner, so the button covers the target
                // rect exactly.
                transparentButton.Size = viewRect.size;
                transparentButton.RectTransform.pivot = new Vector2(0, 1);
                transparentButton.Position = viewRect.position;
                // Clicking the target advances only when there is no active Next button.
                transparentButton.Interactable = infoView.NextButton.Active == false;


                if (alignInfoView)
                {
                    InfoViewPosition(transparentButton);
                }
            }
            catch (Exception e)
            {
                log.Error(e, "Highlight view in tutorial failed!");
            }
        }

        /// <summary>
        /// Places the panel beside the focused rect by PointerLocation, mostly InfoViewOffset (40)
        /// away. E.g. Left with the target's right edge at 500 puts the panel's left at 540.
        /// </summary>
        private void InfoViewPosition(UIView focusedView)
        {
            switch (CurrentStep.PointerLocation)
            {
                case PointerLocation.Bottom:
                    infoView.Top = focusedView.Bottom;
                    infoView.Right = focusedView.Left;
                    break;
                case PointerLocation.Top:
                    infoView.Top = focusedView.Bottom + 80;
                    infoView.Left = focusedView.Left;
                    break;
                case PointerLocation.Left:
                    infoView.CenterY = focusedView.CenterY;
                    infoView.Left = focusedView.Right + InfoViewOffset;
                    break;
                case PointerLocation.Right:
                    infoView.CenterY = focusedView.CenterY;
                    infoView.Right = focusedView.Left - InfoViewOffset;
                    break;
                case PointerLocation.BottomLeft:
                    infoView.Top = focusedView.Top - InfoViewOffset;
                    infoView.Right = focusedView.Right + InfoViewOffset;
                    break;
                case PointerLocation.BottomRight:
                    infoView.Top = focusedView.Top - InfoViewOffset;
                    infoView.Right = focusedView.Left - InfoViewOffset;
                    break;
                case PointerLocation.TopLeft:
                    infoView.Top = focusedView.Bottom + InfoViewOffset;
                    infoView.Left = focusedView.Right + InfoViewOffset;
                    break;
                case PointerLocation.TopRight:
                    infoView.Top = focusedView.Bottom + InfoViewOffset;
                    infoView.Right = focusedView.Left - InfoViewOffset;
                    break;
            }

            // Afterwards the panel is clamped to the screen edges, in the order top, bottom, left,
            // right.
            infoView.Top = Mathf.Max(infoView.Top, 0);
            infoView.Bottom = Mathf.Min(infoView.Bottom, Height);
            infoView.Left = Mathf.Max(infoView.Left, 0);
            infoView.Right = Mathf.Min(infoView.Right, Width);
        }

        /// <summary>
        /// Re-tracking the same element is a no-op, so repeated layouts don't stack callbacks.
        /// </summary>
        private void TrackHighlightedElement(VisualElement element)
        {
            if (trackedHighlightElement == element)
            {
                return;
            }

            StopTrackingHighlightedElement();
            if (element == null)
            {
                return;
            }

            trackedHighlightElement = element;
            // The delegate is created once and kept so UnregisterCallback receives the same
            // instance that was registered.
            highlightGeometryChangedCallback ??= OnHighlightedElementGeometryChanged;
            element.RegisterCallback(highlightGeometryChangedCallback);
        }

        private void StopTrackingHighlightedElement()
        {
            if (trackedHighlightElement == null)
            {
                return;
            }

            trackedHighlightElement.UnregisterCallback(highlightGeometryChangedCallback);
            trackedHighlightElement = null;
        }

        /// <summary>
        /// Only flags a relayout; HighlightTarget reads the new worldBound on the next pass.
        /// </summary>
        private void OnHighlightedElementGeometryChanged(GeometryChangedEvent evt)
        {
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// NaN makes every Abs(difference) &lt; epsilon test false, so the next HighlightTarget
        /// always applies its rect.
        /// </summary>
        private void InvalidateHighlightCache()
        {
            // set rect to some unlikely rect value
            lastHighlightRect = new Rect(float.NaN, float.NaN, float.NaN, float.NaN);
            // set Size to some unlikely size value
            lastHighlightOverlaySize = new Vector2(float.NaN, float.NaN);
        }

        /// <summary>
        /// Treats rects as equal within 0.5 per component; e.g. x 100.2 and 100.6 differ by 0.4 and
        /// match.
        /// </summary>
        private static bool RectApproximatelyEqual(Rect a, Rect b)
        {
            // Useful to compare floating point rects, allows small rounding errors.
            const float epsilon = 0.5f;
            return Mathf.Abs(a.x - b.x) < epsilon &&
                Mathf.Abs(a.y - b.y) < epsilon &&
                Mathf.Abs(a.width - b.width) < epsilon &&
                Mathf.Abs(a.height - b.height) < epsilon;
        }

        /// <summary>
        /// Same 0.5 tolerance as RectApproximatelyEqual, used for the overlay size.
        /// </summary>
        private static bool Vector2ApproximatelyEqual(Vector2 a, Vector2 b)
        {
            const float epsilon = 0.5f;
            return Mathf.Abs(a.x - b.x) < epsilon &&
                Mathf.Abs(a.y - b.y) < epsilon;
        }

        protected override void OnDestroy()
        {
            // Unregister before destruction so the tracked element holds no callback into this
            // screen.
            StopTrackingHighlightedElement();
            base.OnDestroy();
        }

        /// <summary>
        /// With no model the lifted comparison with null is false, so the screen is never "on the
        /// last step" before Set.
        /// </summary>
        private bool IsLastStep => currentStepIndex == mainTutorialModel?.Steps?.Count - 1;
        /// <summary>
        /// Gap between the info panel and the target or screen edge, in the same units as Width and
        /// Height.
        /// </summary>
        private const float InfoViewOffset = 40;
        private const string AnalyticsViewName = "extended_tutorial";
        private const string CloseInteractionName= "close";
        private const string CompleteInteractionName = "complete";
        private const string ContinueInteractionName = "continue";
        private UILabel outroLabel;
        private UILabel outroTitleLabel;
        private VisualElement trackedHighlightElement;
        private EventCallback<GeometryChangedEvent> highlightGeometryChangedCallback;
        private Rect lastHighlightRect;
        private Vector2 lastHighlightOverlaySize;

        /// <summary>
        /// Returns the per-step analytics data current at the time of the call.
        /// </summary>
        public IAddressableViewAnalyticsData AnalyticPath => analyticsData;
    }
}
