/*
 * Defines the contract between the video screen and its player back ends, and builds the
 * full-screen video UI that drives either of them. Set creates a controller through the supplied
 * factory, wires its four callbacks and opens the URLs. The controller then reports readiness,
 * playback frames, play state and errors back to the screen. The slider holds the playback
 * position in frames, so CurrentFrame and FrameCount come from it, and
 * SxVideoPlayerScreenController reads them on each tick. Controls hide after a few idle seconds
 * and come back on input, restoring the last navigation selection. UpdateNavigation rebuilds the
 * focus graph whenever the error overlay appears or goes away.
 */
using PeldaRia.UI;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Views;
using Sydenor.UI.Workout.Common.LoadingIndicator;
using PeldaRia.Utils.Formatters;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.VideoPlayer
{
    /// <summary>
    /// A player back end owned by VideoPlayerScreen. The screen assigns the four callbacks before
    /// calling OpenVideo, and the positions passed to Seek and reported by VideoPlays are frame
    /// numbers.
    /// </summary>
    public interface IVideoPlayerController
    {
        Action VideoReady { get; set; }
        Action LoadingError { get; set; }
        Action<float> VideoPlays { get; set; }
        Action<bool> VideoToggles { get; set; }

        bool IsPlaying { get; }
        float FrameRate { get; }
        float FrameCount { get; }

        void TogglePlay();
        void Seek(float position);

        void OpenVideo(List<string> urls);
        void Retry();
    }


    public class VideoPlayerScreen : BaseScreen, IScaling<DashboardScaling>
    {
        private UIRawImage    videoImage;
        private SimpleButton    playButton;
        private UIImageLabel      videoPositionLabel;
        private UISlider        videoSlider;
        private Sprite playSprite;
        private Sprite pauseSprite;

        private UINavigation navigation;

        private SimpleButton closeButton;

        public bool AutoStart { get; set; }

        /// <summary>
        /// The slider's value and maximum are in frames, so the slider is the single record of both
        /// position and length.
        /// </summary>
        public float CurrentFrame => videoSlider.Value;
        public float FrameCount => videoSlider.MaxValue;
        /// <summary>
        /// Returns zero until a controller is set, which keeps UpdatePositionLabel from dividing by
        /// zero during Initialize.
        /// </summary>
        private float FrameRate => controller?.FrameRate ?? 0.0f;

        private IVideoPlayerController controller;

        private ErrorScreenOverlayView errorView;
        private LoadingIndicatorView loadingIndicatorView;

        #region Constants

        // Margins
        private const float Margin = 40.0f;
        private const float Space = 40.0f;
        /// <summary>
        /// Seconds without pointer movement or navigation input before the controls hide.
        /// </summary>
        private const float ControlsHideDelay = 3.0f;

        #endregion

        protected override void Awake()
        {
            base.Awake();

            navigation = AddComponent<UINavigation>();
            navigation.FocusChanged += OnNavigationFocusChange;
        }

        protected override void Initialize()
        {
            base.Initialize();

            Style = ScreenStyle.Normal;
            CloseOnEscape = true;

            // Prepare video image
            videoImage = UIRect.Create<UIRawImage>(transform, nameof(videoImage));
            videoImage.Color = Colors.Black; // Drawing background

            // Prepare loading indicator
            loadingIndicatorView = UIRect.Create<LoadingIndicatorView>(transform, nameof(loadingIndicatorView));
            // Stays visible until OnVideoReady hides it.
            loadingIndicatorView.Hidden = false;

            // Control sprites
            playSprite = Resources.Load<Sprite>("Images/Design3/icon-play");
            pauseSprite = Resources.Load<Sprite>("Images/Design3/icon-pause");

            // Prepare play/resume button
            playButton = ButtonFactory.Design3.Create(transform, nameof(playButton),
                ButtonStyles.VideoButton, text: null, icon: playSprite, analytics: true, TogglePlay);
            playButton.Size = new Vector2(72.0f, 72.0f);
            playButton.Image.Size = new Vector2(40.0f, 40.0f);
            playButton.SetCornerRadius(36.0f);

            // Prepare video slider
            videoSlider = UIRect.Create<UISlider>(transform, nameof(videoSlider));
            videoSlider.Background.BackgroundColor = Colors.Design3.Background.Canvas;
            videoSlider.Height = 56.0f;
            videoSlider.BackgroundThickness = 12.0f;
            // A corner radius of half the 12-unit thickness, which is 6, gives round ends to both
            // the track and the fill.
            videoSlider.Fill.CornerRadius = videoSlider.Background.CornerRadius = Vector4.one * (videoSlider.BackgroundThickness / 2.0f);
            videoSlider.Fill.BackgroundColor = Colors.Design3.NonContextual.ElectricIndigo.Default;
            videoSlider.Handle.BackgroundColor = Colors.Design3.NonContextual.ElectricIndigo.Default;
            videoSlider.Handle.Size = new Vector2(2f * 28.0f, 2f * 28.0f);
            // The largest radius turns the 56-unit square handle into a circle.
            videoSlider.Handle.SetCornerRadius(float.MaxValue);
            videoSlider.Direction = Slider.Direction.LeftToRight;
            // Every change the user makes on the slider seeks. Playback updates use
            // SetValueWithoutNotify, so they never come back through here.
            videoSlider.OnValueChanged.AddListener(Seek);
            ColorBlock colorBlock = videoSlider.SliderComponent.colors;
            colorBlock.disabledColor = Colors.White;
            videoSlider.SliderComponent.colors = colorBlock;

            // Handle icon
            UIImage handleIcon = UIRect.Create<UIImage>(videoSlider.Handle.transform, videoSlider.Handle.name + "_icon");
            handleIcon.Sprite = Resources.Load<Sprite>("Images/Design3/icon-drag");
            handleIcon.Color = Colors.Design3.Icon.Active;
            handleIcon.RectTransform.anchorMin = handleIcon.RectTransform.anchorMax = handleIcon.RectTransform.pivot = Vector2.one * 0.5f;
            handleIcon.RectTransform.sizeDelta = Vector2.one * 32.0f;

            // Close button
            closeButton = ButtonFactory.Design3.Create(transform, "closeButton", ButtonStyles.Close.LargeDark,
                text: null, Resources.Load<Sprite>("Images/Design3/icon-no"), true, Close);

            // Video position label
            videoPositionLabel = LabelFactory.Design3.CreateImageLabel(transform, nameof(videoPositionLabel),
                LabelStyles.Text28Bold, Colors.Design3.Text.Default);

            videoPositionLabel.Insets = new Insets(32, 19, 32 , 19);
            videoPositionLabel.Insets = new Insets(32, 19, 32, 19); ;

            videoPositionLabel.BackgroundColor = Colors.Design3.Background.Overlay;
            videoPositionLabel.Label.HorizontalAlignment = HorizontalAlignmentOptions.Center;
            videoPositionLabel.Label.RichText = true;

            UpdatePositionLabel();
            videoPositionLabel.TrimSize();

            UpdateNavigation();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Paired with the removals in OnDisable, so a disabled screen ignores input.
            InputController.Instance.Play += TogglePlay;
            InputController.Instance.NavigationTrigger += ResetAutoHide;
            InputController.Instance.PointMove += ResetAutoHide;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            InputController.Instance.Play -= TogglePlay;
            InputController.Instance.NavigationTrigger -= ResetAutoHide;
            InputController.Instance.PointMove -= ResetAutoHide;
        }

        private Vector2 lastMousePosition;
        private float timeFromLastMouseMove = 0.0f;

        protected override void Update()
        {
            base.Update();
            // There is nothing to update until Set supplies a controller, so the hide timer only
            // starts counting after Set.
            if (controller == null)
            {
                return;
            }
            if (navigation != null && controller.IsPlaying)
            {
                navigation.RefreshSelectionContainer();
            }

            // The timer counts up every frame and ResetAutoHide sets it back to zero, so the
            // controls hide once 3 s pass with no input.
            if (timeFromLastMouseMove > ControlsHideDelay) AutoHide();
            timeFromLastMouseMove += Time.deltaTime;
        }

        private void AutoHide()
        {
            // If the controls are already hidden, the node remembered earlier is kept.
            if (ControlsHidden) return;

            if (navigation != null)
            {
                // The focused node is remembered only when navigation is active, so that
                // ResetAutoHide can restore it.
                lastNode = navigation.ActiveInternal ? navigation.Selected : null;
            }

            ShowControls(false);
        }

        private void ResetAutoHide()
        {
            timeFromLastMouseMove = 0.0f;

            if (!ControlsHidden) return;

            ShowControls(true);

            // lastNode stays null if navigation was inactive at hiding time, and then no selection
            // is restored.
            if (navigation != null && lastNode)
            {
                navigation.Select(lastNode);
            }
        }

        private Node lastNode;

        /// <summary>
        /// ShowControls switches all four controls together, so the play button's state stands for
        /// all of them.
        /// </summary>
        private bool ControlsHidden => !playButton.Active; // Checks one of them only
        private void ShowControls(bool show)
        {
            // Showing/hiding controls
            playButton.Active = show;
            videoSlider.Active = show;
            videoPositionLabel.Active = show;
            closeButton.Active = show;

            if (navigation != null)
            {
                navigation.Active = show;
            }
        }

        private void OnNavigationFocusChange()
        {
            ResetAutoHide();
        }

        public void Set(List<string> videoUrls, Func<IVideoPlayerController> createControllerFunc)
        {
            if (createControllerFunc is null) throw new ArgumentNullException(nameof(createControllerFunc));

            controller = createControllerFunc();
            // Only the Unity back end renders into a texture, so only it gets the background image
            // and a relayout.
            if (controller is UnityVideoPlayerScreenController)
            {
                CreateBackgroundImage();
                NeedsLayoutChildren = true;
            }

            // The callbacks are assigned before OpenVideo so that any raised while opening still
            // reach the screen.
            controller.VideoReady = OnVideoReady;
            controller.VideoPlays = OnVideoPlays;
            controller.LoadingError = ShowErrorView;
            controller.VideoToggles = OnVideoToggles;

            // Open the video
            controller.OpenVideo(videoUrls);
        }

        private void TogglePlay()
        {
            controller.TogglePlay();
        }

        private void Seek(float pos)
        {
            controller.Seek(pos);
            UpdatePositionLabel();
        }

        private void OnVideoReady()
        {
            if (IsDestroyed())
            {
                return;
            }

            loadingIndicatorView.Hidden = true;

            // For the Unity back end, the render texture is shown untinted, and a relayout sizes
            // the image to it.
            if (controller is UnityVideoPlayerScreenController unityPlayer)
            {
                videoImage.Texture = unityPlayer.TargetTexture;
                videoImage.Color = Colors.White;
                NeedsLayoutChildren = true; // to relayout video player and some others
            }
            else
            {
                // SxVideoPlayerScreenController draws through its own camera beneath the dialog,
                // so the image covering the screen is removed. LayoutChildren checks videoImage
                // because of this.
                if (videoImage != null)
                {
                    Destroy(videoImage.gameObject); // clear snapshot background
                }
            }

            // Not just use last frame, but a bit sooner to avoid possible glitches
            videoSlider.MaxValue = controller.FrameCount - 1 - 2; // frame count starts with 1

            // With the maximum set, the label shows the duration: 300 frames give a maximum of
            // 297, which reads as 9.9 s at 30 fps.
            UpdatePositionLabel();

            if (AutoStart)
            {
                // With AutoStart set, playback begins as soon as the first frame is ready.
                controller.TogglePlay();
            }
        }

        private void Retry()
        {
            HideErrorView();
            // HideErrorView runs first so navigation returns to the play button and slider before
            // the video reopens.
            controller.Retry();
        }

        private void OnVideoPlays(float currentFrame)
        {
            if (IsDestroyed())
            {
                return;
            }

            // Each playback tick also sets the pause icon, which keeps the icon right even when no
            // toggle event arrives.
            playButton.Icon = pauseSprite;

            // The value is set without notifying, so the slider's Seek listener does not turn each
            // playback tick into a seek.
            videoSlider.SliderComponent.SetValueWithoutNotify(currentFrame);
            UpdatePositionLabel();
        }

        private void OnVideoToggles(bool isPlaying)
        {
            if (IsDestroyed())
            {
                return;
            }

            playButton.Icon = isPlaying ? pauseSprite : playSprite;

            if (!isPlaying)
            {
                // Pausing brings the controls back and restarts the hide timer.
                ResetAutoHide();
            }
        }

        private void ShowErrorView()
        {
            if (IsDestroyed())
            {
                return;
            }

            // The overlay is created once and reused; later errors only make it active again.
            if (errorView == null)
            {
                errorView = UIRect.Create<ErrorScreenOverlayView>(transform, nameof(errorView));

                errorView.BackgroundColor = Colors.Design3.Background.Overlay;
                errorView.Retry = Retry;

                // Moving the close button last keeps it drawn above the new overlay, so the screen
                // can still be closed.
                closeButton.SetAsLastSibling();
            }

            errorView.Active = true;
            NeedsLayoutChildren = true;
            UpdateNavigation();
        }

        private void HideErrorView()
        {
            // This is reached only through Retry, which the overlay itself calls, so errorView
            // exists here.
            errorView.Active = false;
            UpdateNavigation();
        }

        private void UpdatePositionLabel()
        {
            // Position label
            var position = FrameRate > 0 ? CurrentFrame / FrameRate : 0;
            // Converts frames to seconds: at 30 fps, frame 150 is 5 s and a 297-frame maximum is
            // 9.9 s. With no frame rate, both values are 0.
            var duration = FrameRate > 0 ? FrameCount / FrameRate : 0;

            var posText = TimeFormatter.Format(position, TimeFormat.Style2);
            var durText = TimeFormatter.Format(duration, TimeFormat.Style2);

            var fullText = posText + " / " + durText; // NOTE: madeup format, shouldn't be used elsewhere

            // Wraps each pair of digits in 16px monospace tags so the label keeps its width as the
            // digits change; a text such as 01:05 becomes
            // <mspace=16px>01</mspace>:<mspace=16px>05</mspace>.
            const string mspacePattern = @"(\d{2})";
            const string mspaceReplace = "<mspace=16px>$1</mspace>";

            videoPositionLabel.Text = Regex.Replace(fullText, mspacePattern, mspaceReplace);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            loadingIndicatorView.Center = Size / 2.0f;

            if (videoImage != null)
            {
                if (controller is UnityVideoPlayerScreenController unityPlayer
                    && unityPlayer.TargetTexture != null)
                {
                    // The image is sized to the render texture, which VideoPrepared already fitted
                    // to the screen's aspect, and then centered.
                    videoImage.Size = new Vector2(unityPlayer.TargetTexture.width, unityPlayer.TargetTexture.height);
                    videoImage.Center = Size / 2.0f;
                }
            }

            playButton.Left = Margin;

            // Place info label in bottom right corner
            videoPositionLabel.Height = 72;
            videoPositionLabel.SetCornerRadius(float.MaxValue);
            videoPositionLabel.Bottom = playButton.Bottom = Height - Margin;
            videoPositionLabel.Right = Width - Margin;
            videoPositionLabel.Bottom = playButton.Bottom = Height - Margin;
            videoPositionLabel.Right = Width - Margin;
            videoPositionLabel.Label.Width = videoPositionLabel.Width;

            // Place slider before info-label
            videoSlider.CenterY = playButton.CenterY;
            // The slider fills the gap between the play button and the label, with 40 units on
            // each side. The 72-unit button spans 40 to 112, so the slider starts at 152 and ends
            // 40 units before the label.
            videoSlider.Left = playButton.Right + Space;
            videoSlider.Width = videoPositionLabel.Left - videoSlider.Left - Space;

            // Close button in top right
            closeButton.Top = Margin;
            closeButton.Right = Width - Margin;

            // The overlay covers the whole screen.
            if (errorView != null)
            {
                errorView.Position = Vector2.zero;
                errorView.Size = Size;
            }
        }

        private void UpdateNavigation()
        {
            if (navigation == null || !navigation.enabled)
            {
                return;
            }

            // The graph is rebuilt from scratch each time, and the close button is the default
            // focus in both layouts.
            navigation.Clear();

            var closeButtonNavNode = navigation.Add(closeButton.ButtonComponent, null, true, null, null);
            navigation.Default = closeButtonNavNode;

            // While the error overlay is up, only close and retry can be reached, and they are
            // linked to each other both ways vertically.
            if (errorView != null && errorView.Active)
            {
                var retryButtonNavNode = navigation.Add(errorView.ButtonComponent, null, true, null, null);

                closeButtonNavNode.Down(retryButtonNavNode).Up(retryButtonNavNode);
                retryButtonNavNode.Up(closeButtonNavNode).Down(closeButtonNavNode);
            }
            else
            {
                var playButtonNavNode = navigation.Add(playButton.ButtonComponent, null, true, null, null);
                var sliderHandleNavNode = navigation.Add(videoSlider.SliderComponent, "SliderActivable", true, null, null);

                // Otherwise close leads down to the slider, the play button and the slider link
                // sideways, and both lead up to close.
                closeButtonNavNode.Down(sliderHandleNavNode);

                playButtonNavNode.Up(closeButtonNavNode).Right(sliderHandleNavNode);
                sliderHandleNavNode.Up(closeButtonNavNode).Left(playButtonNavNode);
            }

            navigation.UpdateTopology();
        }
    }
}
