/*
 * Full-screen video screen that attaches a video controller component at runtime and binds its
 * callbacks to a loading spinner, a frame slider, time labels, a play button and an error view.
 * Set must be called once to add the controller and open the URLs. From then on, controller
 * callbacks update the UI, and buttons, slider moves and InputController events go back to the
 * controller. The slider holds frame numbers, and the time labels convert them to seconds using
 * the controller's frame rate. The controls hide after three seconds without input and reappear on
 * input or pause.
 */
using System.Collections.Generic;
using PeldaRia.Utils;
using PeldaRia.Utils.Formatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Video;

namespace Sydenor.UI.UIToolkit.Video
{
    public class VideoPlayerScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private const long ControlsHideDelayMs = 3000;
        private const string PlayingUssClassName = "playing";
        /// <summary>
        /// Fraction of the slider range moved by one Left or Right navigation step, i.e. 5%.
        /// </summary>
        private const float SliderDragStep = 0.05f;
        
        private IVisualElementScheduledItem hideControlsSchedule; 
        private IVideoPlayerController videoControl;

        private VisualElement videoImage;
        private Button playButton;
        private Label videoPositionCurrent;
        private Label videoPositionTotal;
        private VisualElement videoSliderContainer;
        private Slider videoSlider;
        private VisualElement errorView;
        private Button tryAgainButton;
        private LoadingSpinner loadingSpinner;
        private VisualElement controls;
        private VisualElement controlsBar;
        private Button closeButton;
        /// <summary>
        /// The slider value is a frame index and its high value serves as the frame count, so times
        /// are derived from the slider rather than from the player.
        /// </summary>
        private float CurrentFrame => videoSlider.value;
        private float FrameCount => videoSlider.highValue;
        /// <summary>
        /// Falls back to 0 before a controller exists, and UpdatePositionLabel then shows zero
        /// times.
        /// </summary>
        private float FrameRate => videoControl?.FrameRate ?? 0;
        public bool AutoStart { get; set; }
        public ScaleMode VideoScaleMode 
        { 
            get => videoImage.GetBackgroundScaleMode();
            set => videoImage.SetBackgroundScaleMode(value);
        }

        public override void OnEscape()
        {
            Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            videoImage = root.AssertQ("VideoImage");
            loadingSpinner = root.AssertQ<LoadingSpinner>("LoadingSpinner");
            // The spinner stays visible until OnVideoReady hides it.
            loadingSpinner.SetDisplay(true);
            
            controls = root.AssertQ("Controls");
            controlsBar = controls.AssertQ("ControlsBar");
            playButton = controlsBar.AssertQ<Button>("PlayButton");
            playButton.Clicked(TogglePlay);

            videoSliderContainer = controlsBar.AssertQ("VideoSliderContainer");
            videoSliderContainer.AddToClassList("handles-back-button");
            // Submit and cancel on the slider both move focus back to the play button.
            videoSliderContainer.RegisterCallback<NavigationSubmitEvent>(_ =>
            {
                Focus(playButton);
            });
            videoSliderContainer.RegisterCallback<NavigationCancelEvent>(_ =>
            {
                Focus(playButton);
            });
            videoSliderContainer.RegisterCallback<NavigationMoveEvent>(NavigateSeek);
            
            videoSlider = videoSliderContainer.AssertQ<Slider>("VideoSlider");
            // User changes to the slider become seeks; progress updates use SetValueWithoutNotify
            // so that playback does not trigger seeks.
            videoSlider.RegisterValueChangedCallback(evt => Seek(evt.newValue));
            videoSlider.AssertQ(null, Slider.draggerUssClassName).AddToClassList("navigation-focus-target");

            videoPositionCurrent = controlsBar
                .AssertQ("VideoPositionLabel")
                .AssertQ<Label>("DurationCurrent");
            videoPositionTotal = controlsBar
                .AssertQ("VideoPositionLabel")
                .AssertQ<Label>("DurationTotal");
            
            errorView = root.AssertQ("ErrorView");
            tryAgainButton = errorView.AssertQ<Button>("TryAgainButton");
            tryAgainButton.Clicked(Retry);
            
            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            videoSlider.SetValueWithoutNotify(0);
            UpdatePositionLabel();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            InputController.Instance.Play += TogglePlay;
            InputController.Instance.NavigationTrigger += ShowControls;
            InputController.Instance.PointMove += ShowControls;

            // Starts the first countdown so the controls hide even if no input arrives.
            hideControlsSchedule = controls.schedule.Execute(HideControls).StartingIn(ControlsHideDelayMs);
        }

        protected void OnDisable()
        {
            InputController.Instance.Play -= TogglePlay;
            InputController.Instance.NavigationTrigger -= ShowControls;
            InputController.Instance.PointMove -= ShowControls;
        }

        private void ShowControls()
        {
            controls.RemoveFromClassList("hidden");

            // Pausing the pending item and scheduling a new one restarts the three-second
            // countdown on every input.
            hideControlsSchedule?.Pause();
            hideControlsSchedule = controls
                .schedule.Execute(HideControls)
                .StartingIn(ControlsHideDelayMs);
        }

        private void HideControls()
        {
            controls.AddToClassList("hidden");
        }

        /// <summary>
        /// Refuses a second controller. The callbacks are wired before OpenVideo so that readiness
        /// or loading errors from preparation reach this screen.
        /// </summary>
        public void Set<TVideoPlayerController>(List<string> videoUrls)
            where TVideoPlayerController : Component, IVideoPlayerController
        {
            if (videoControl != null)
            {
                Log.Error("VideoPlayerScreen already has a video controller. Please remove it before setting a new one. Have {CurrentType}, Setting {NewType}", videoControl.GetType().Name, typeof(TVideoPlayerController).Name);
                return;
            }
            
            videoControl = (IVideoPlayerController)gameObject.AddComponent<TVideoPlayerController>();
            videoControl.VideoReady = OnVideoReady;
            videoControl.VideoPlays = OnVideoPlays;
            videoControl.LoadingError = ShowErrorView;
            videoControl.VideoToggles = OnVideoToggles;
            
            videoControl.OpenVideo(videoUrls);
        }
        
        private void NavigateSeek(NavigationMoveEvent moveEvent)
        {
            int direction = moveEvent.direction switch
            {
                NavigationMoveEvent.Direction.Left => -1,
                NavigationMoveEvent.Direction.Right => +1,
                _ => 0
            };

            // Assigning value raises the changed event and so seeks: with high value 1000 at 400,
            // Right gives 450 and Left gives 350; other directions add nothing.
            videoSlider.value = videoSlider.value + videoSlider.highValue * direction * SliderDragStep;
        }

        private void TogglePlay()
        {
            videoControl.TogglePlay();
        }

        private void Seek(float pos)
        {
            videoControl.Seek(pos);
            UpdatePositionLabel();
        }

        private void OnVideoReady()
        {
            // Controller callbacks can arrive after this screen is destroyed, and Unity's
            // overloaded == reports a destroyed object as null.
            if (this == null)
            {
                return;
            }
            
            loadingSpinner.SetDisplay(false);
            videoImage.style.backgroundImage = (StyleBackground)Background.FromRenderTexture(videoControl.SetRenderToTexture());
            // The range ends three frames below the frame count, so a 300-frame video gives a high
            // value of 297.
            videoSlider.highValue = videoControl.FrameCount - 1 - 2;
            UpdatePositionLabel();
            
            if (AutoStart)
            {
                // Playback starts through the same toggle the play button uses, so the button
                // state follows via OnVideoToggles.
                TogglePlay();
            }
        }

        private void Retry()
        {
            // The error view is hidden before reloading, and a new failure shows it again through
            // ShowErrorView.
            errorView.SetDisplay(false);
            videoControl.Retry();
        }

        private void OnVideoPlays(float currentFrame)
        {
            if (this == null)
            {
                return;
            }
            
            videoSlider.SetValueWithoutNotify(currentFrame);
            UpdatePositionLabel();
        }

        private void OnVideoToggles(bool isPlaying)
        {
            if (this == null)
            {
                return;
            }
            
            playButton.EnableInClassList(PlayingUssClassName, isPlaying);

            // Pausing reveals the controls and restarts the hide countdown.
            if (!isPlaying)
            {
                ShowControls();
            }
        }

        private void ShowErrorView()
        {
            if (this == null)
            {
                return;
            }
            
            errorView.SetDisplay(true);
            // Focus goes to the retry button so controller or keyboard users can retry at once.
            Focus(tryAgainButton);
        }

        private void UpdatePositionLabel()
        {
            // Frames divided by frame rate give seconds, so frame 450 at 30 fps shows 15 seconds;
            // a zero rate gives 0 instead of dividing by zero.
            double current = FrameRate > 0 ? CurrentFrame / FrameRate : 0;
            double total = FrameRate > 0 ? FrameCount / FrameRate : 0;
            
            videoPositionCurrent.text = TimeFormatter.Format(current);
            videoPositionTotal.text = TimeFormatter.Format(total);
        }

        protected override void SetUpNavigation(INavigationSetup navigationToSet)
        {
            closeButton.Navigation(navigationToSet)
                .Down(playButton);
            playButton.Navigation(navigationToSet)
                .Up(tryAgainButton, closeButton)
                .Right(videoSliderContainer);
            videoSliderContainer.Navigation(navigationToSet)
                .Up(tryAgainButton, closeButton)
                .Down(playButton);
            tryAgainButton.Navigation(navigationToSet)
                .Up(closeButton)
                .Down(playButton);
            
            // The play button is the default focus target, chained with the retry button through
            // Then.
            navigationToSet.Default = playButton.Then(tryAgainButton);
        }
    }
}
