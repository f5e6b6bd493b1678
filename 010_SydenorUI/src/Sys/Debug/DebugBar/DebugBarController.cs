/*
 * A Unity component that drives a debug overlay. While the DebugBar view is shown, it refreshes
 * FPS, graphics quality, memory, career numbers, simulator state, lag count and video status into
 * the view, at most once per interval. It records the current top screen from TopScreenChanged
 * messages, and that screen decides which career, lag and ride-alert features apply. Input events
 * toggle the view and adjust simulator power through a DeviceSetManager. That manager is resolved
 * lazily inside UpdateSimulator, so the simulator controls do nothing until a refresh has run
 * while the bar was shown. Public methods shift career experience, switch the simulator, and show
 * sample toasts or ride alerts.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Model;
using Sydenor.Backend.DeviceSet;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UserProfile;
using Sydenor.UI.UserProfile.Career;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Training;
using Sydenor.UI.UIToolkit.Training.RideAlert;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.Training;
using Sydenor.UI.Workout.Common.TopBar;
using Sydenor.UI.Workout.Training;
using Sydenor.UI.Workout.Training.ControlWorkout;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;
using PeldaRia.Utils.Performance;
using PeldaRia.Video.SXPlayer;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Profiling;
using Sydenor.UI.Common.Styles;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;
using Sydenor.UI.Sys.GraphicQuality;

namespace Sydenor.UI.Sys.Debug.DebugBar
{
    public class DebugBarController : ViewController, IHandle<TopScreenChanged>
    {
        /// <summary>
        /// Minimum gap between throttled refreshes from Update; 250 ms gives at most about four
        /// refreshes per second.
        /// </summary>
        private const int UpdateIntervalMs = 250;
        /// <summary>
        /// Upper bound for simulator power. It scales the fraction passed to SetSimulator, caps the
        /// step changes, and is the divisor for the ratio sent to the view.
        /// </summary>
        private const float SimulatorMaxPower = 1200f; // Watts
        private const int SimulatorPowerSmallStep = 10; // Watts
        private const int SimulatorPowerBigStep = 100; // Watts

        private FpsCounter              fpsCounter;
        private DebugBar                view;
        private GraphicsQualityController graphicsQualityController;
        /// <summary>
        /// Last non-null screen reported by TopScreenChanged; it stays null until the first such
        /// message arrives.
        /// </summary>
        private IScreen topScreen;
        /// <summary>
        /// Starts at MinValue so the first Update passes the throttle check at once.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;
        /// <summary>
        /// Resolved from IoC only inside UpdateSimulator, and resolved again once it reports
        /// Disposed.
        /// </summary>
        private DeviceSetManager deviceSetManager;
        private GameObject videoObject;
        /// <summary>
        /// Lag count shown on the last refresh on a training screen; it is compared with the new
        /// count to detect increases.
        /// </summary>
        private int lastLagsCount;

        protected override void Awake()
        {
            base.Awake();

            // The view is taken from the same GameObject, and every refresh method dereferences
            // it.
            this.view = this.GetComponent<DebugBar>();
            // Subscribed here and removed in OnDestroy, so the warning handler stays attached for
            // the component's whole lifetime, not only while it is enabled.
            LowMemoryWarning.lowMemory += this.OnLowMemoryWarning;
        }

        protected override void Start()
        {
            base.Start();

            this.fpsCounter = FpsCounter.SharedInstance;
            // Passing true includes inactive parents in the search. The result may still be null,
            // which UpdateQualityMode handles.
            this.graphicsQualityController = this.gameObject.GetComponentInParent<GraphicsQualityController>(true);
        }

        protected void OnEnable()
        {
            // Each subscription is removed in OnDisable, so a disabled controller reacts to no
            // input from the InputController singleton.
            InputController.Instance.ToggleDebugBar += this.ToggleView;
            InputController.Instance.SimulatorToggle += this.ToggleSimulator;
            InputController.Instance.SimulatorDecreaseSmallStep += this.DecreaseSimulatorPowerSmallStep;
            InputController.Instance.SimulatorIncreaseSmallStep += this.IncreaseSimulatorPowerSmallStep;
            InputController.Instance.SimulatorDecreaseBigStep += this.DecreaseSimulatorPowerBigStep;
            InputController.Instance.SimulatorIncreaseBigStep += this.IncreaseSimulatorPowerBigStep;
        }

        protected void OnDisable()
        {
            InputController.Instance.ToggleDebugBar -= this.ToggleView;
            InputController.Instance.SimulatorToggle -= this.ToggleSimulator;
            InputController.Instance.SimulatorDecreaseSmallStep -= this.DecreaseSimulatorPowerSmallStep;
            InputController.Instance.SimulatorIncreaseSmallStep -= this.IncreaseSimulatorPowerSmallStep;
            InputController.Instance.SimulatorDecreaseBigStep -= this.DecreaseSimulatorPowerBigStep;
            InputController.Instance.SimulatorIncreaseBigStep -= this.IncreaseSimulatorPowerBigStep;
        }

        /// <summary>
        /// SparseUpdate runs at once so a newly shown bar does not wait up to 250 ms for data; when
        /// the bar is being hidden, SparseUpdate returns early.
        /// </summary>
        private void ToggleView()
        {
            this.view.Shown = !this.view.Shown;

            this.SparseUpdate();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            LowMemoryWarning.lowMemory -= this.OnLowMemoryWarning;
        }

        private void Update()
        {
            // Throttles refreshes to UpdateIntervalMs using wall-clock UTC time rather than frame
            // time.
            if ((DateTime.UtcNow - this.lastUpdate).TotalMilliseconds < UpdateIntervalMs)
            {
                return;
            }
            this.lastUpdate = DateTime.UtcNow;

            this.SparseUpdate();
        }

        private void SparseUpdate()
        {
            // A hidden bar does no work. This also means the simulator manager is not resolved
            // while the bar is hidden.
            if (!this.view.Shown)
            {
                return;
            }

            this.UpdateFpsCount();
            this.UpdateQualityMode();
            this.UpdateRam();
            this.UpdateCareerInfo();
            this.UpdateSimulator();
            this.UpdateLagStatus();
            this.UpdateVideoPlayerStatus();

            // The career level controls appear only on career detail or profile screens, the two
            // screen types that IncreaseCareerLevel and DecreaseCareerLevel refresh.
            this.view.ShowCareerDetailScreenDebugViews((this.topScreen is CareerDetailScreenBase) ||
                                                (this.topScreen is ProfileScreenBase));
            // The button follows whether Screens finds any TrainingScreen, while ShowRideAlert
            // itself acts only when the recorded top screen is one.
            this.view.ShowRideAlertButton(Screens.GetScreen(x => x is TrainingScreen) != null);
        }

        private void UpdateFpsCount()
        {
            // Reads the frame rate from the shared counter assigned in Start.
            this.view.SetFps((float)this.fpsCounter?.Fps);
        }

        private void UpdateQualityMode()
        {
            // QualityController may disappear if we leave the Workout scene
            if (this.graphicsQualityController != null)
            {
                // A QualityLevel of 5 is shown with the automatically chosen level, for example
                // "auto Q3". Other levels show as "Q2" and similar, debug mode shows "debug", and
                // any other mode shows "---".
                switch (this.graphicsQualityController.QualityMode)
                {
                    case GraphicsQualityController.QualityModeEnum.NewQuality:
                        if (this.graphicsQualityController.QualityLevel == 5)
                        {
                            this.view.SetQuality($"auto Q{this.graphicsQualityController.AutoQualityLevel}");
                        }
                        else
                        {
                            this.view.SetQuality($"Q{this.graphicsQualityController.QualityLevel}");
                        }

                        break;
                    case GraphicsQualityController.QualityModeEnum.DebugQuality:
                        this.view.SetQuality($"debug");
                        break;
                    default:
                        this.view.SetQuality("---");
                        break;
                }
            }
            else
            {
                this.view.SetQuality("---");
            }
        }

        /// <summary>
        /// Each profiler reading sits in its own try block, so one failing call leaves only that
        /// value null; the view receives null for each unavailable reading.
        /// </summary>
        private void UpdateRam()
        {
            long? allocated = null;
            long? reserved = null;
            long? graphicsDriver = null;

            try
            {
                reserved = Profiler.GetTotalReservedMemoryLong();
            }
            catch (Exception)
            {
                // ignore
            }

            try
            {
                allocated = Profiler.GetTotalAllocatedMemoryLong();
            }
            catch (Exception)
            {
                // ignore
            }

            try
            {
                // The graphics driver figure is requested only in debug builds; in other builds it
                // stays null.
                if (UnityEngine.Debug.isDebugBuild)
                {
                    graphicsDriver = Profiler.GetAllocatedMemoryForGraphicsDriver();
                }
            }
            catch (Exception)
            {
                // ignore
            }

            this.view.SetMemory(allocated, reserved, graphicsDriver);
        }

        /// <summary>
        /// Gets three numbers from whichever training controller type is active. If all three are
        /// zero, the text is empty. Otherwise, for example, (12.4, 30, 0.456) becomes "12/30/0.46".
        /// </summary>
        private void UpdateCareerInfo()
        {
            var info = (0d, 0d, 0d);

            if (this.topScreen is TrainingScreen trainingScreen)
            {
                var trainingScreenController = trainingScreen.BaseController;

                // Controller types not listed produce default, which is (0, 0, 0), so they show as
                // empty text.
                info = trainingScreenController switch
                       {
                           WorkoutTrainingScreenController controller => controller.CareerInfoDebugValues,
                           ControlWorkoutTrainingScreenController controlWorkoutController => controlWorkoutController
                              .CareerInfoDebugValues,
                           RouteTrainingScreenController routeController => routeController.CareerInfoDebugValues,
                           _ => default,
                       };
            }

            this.view.SetCareer((info.Item1 == 0 && info.Item2 == 0 && info.Item3 == 0)
                                    ? string.Empty
                                    : $"{info.Item1:0}/{info.Item2:0}/{info.Item3:0.00}");
        }

        /// <summary>
        /// Sends one of three states to the view. With no live manager it sends (false, false).
        /// With simulators off it sends (true, false). With simulators on it sends the power and
        /// its share of the maximum, for example 300 W giving 0.25.
        /// </summary>
        private void UpdateSimulator()
        {
            if (this.deviceSetManager == null || this.deviceSetManager.Disposed)
            {
                this.deviceSetManager = IoC.Get<DeviceSetManager>(null);
            }

            if (this.deviceSetManager == null || this.deviceSetManager.Disposed)
            {
                this.view.SetSimulatorState(false, false, 0f, 0f);
                return;
            }

            if (!this.deviceSetManager.UseSimulators)
            {
                this.view.SetSimulatorState(true, false, 0f, 0f);
                return;
            }

            this.view.SetSimulatorState(true, true, this.deviceSetManager.SimulatorPower,
                                        this.deviceSetManager.SimulatorPower / SimulatorMaxPower);
        }

        /// <summary>
        /// Moves experience to the middle of the next level's band, using the midpoint of the next
        /// two thresholds. For example, with thresholds 0/100/300/600 at index 0 and 50 experience,
        /// the target is (300+100)/2 = 200, so 150 is added. On the second-to-last level, the
        /// target is the last threshold plus one, and on the last level nothing is added.
        /// </summary>
        public void IncreaseCareerLevel()
        {
            var careerManager = IoC.Get<CareerManager>(null);
            var levels = careerManager.GetCareerLevels().ToList();
            var currentLevel = careerManager.GetCurrentLevel();
            // The current level is located by Id in the list; each level's Experience is the
            // threshold used in the calculations below.
            var index = levels.FindIndex(l => string.Equals(l.Id, currentLevel.Id));

            if (index < levels.Count - 2)
            {
                var newExp =
                    (levels[index + 2].Experience + levels[index + 1].Experience) / 2;
                var currentExp = careerManager.GetCareerInfo().ExperienceOverall;

                careerManager.AddExperience(newExp - currentExp);
            }
            else if (index == levels.Count - 2)
            {
                var newExp = levels[index + 1].Experience;
                var currentExp = careerManager.GetCareerInfo().ExperienceOverall;

                careerManager.AddExperience(newExp - currentExp + 1);
            }

            // Refreshes whichever career screen is on top so that it reflects the changed
            // experience; the top bar is updated afterwards in every case.
            if (this.topScreen is CareerDetailScreenBase careerDetailScreen)
            {
                careerDetailScreen.GetController<CareerDetailScreenController>().UpdateCareerTest();
            }
            else if (this.topScreen is ProfileScreenBase profileScreen)
            {
                profileScreen.GetController<ProfileScreenController>().RetryLoad();
            }

            this.UpdateTopBarCareer();
        }

        /// <summary>
        /// Moves experience to the midpoint between the previous and current thresholds. For
        /// example, at index 2 with thresholds 0/100/300 the target is (100+300)/2 = 200, inside
        /// the previous level's band, and the difference is added as a negative amount. At index 0
        /// nothing changes.
        /// </summary>
        public void DecreaseCareerLevel()
        {
            var careerManager = IoC.Get<CareerManager>(null);
            var levels = careerManager.GetCareerLevels().ToList();
            var currentLevel = careerManager.GetCurrentLevel();
            var index = levels.FindIndex(l => string.Equals(l.Id, currentLevel.Id));

            if (index > 0)
            {
                var newExp =
                    (levels[index - 1].Experience + levels[index].Experience) / 2;
                var currentExp = careerManager.GetCareerInfo().ExperienceOverall;

                careerManager.AddExperience(newExp - currentExp);
            }

            if (this.topScreen is CareerDetailScreenBase careerDetailScreen)
            {
                careerDetailScreen.GetController<CareerDetailScreenController>().UpdateCareerTest();
            }
            else if (this.topScreen is ProfileScreenBase profileScreen)
            {
                profileScreen.GetController<ProfileScreenController>().RetryLoad();
            }

            this.UpdateTopBarCareer();
        }

        /// <summary>
        /// The count is shown only on training screens. The view is updated only when the count
        /// changes, and the signal effect fires only when the count rises, so a lower count updates
        /// the text silently.
        /// </summary>
        private void UpdateLagStatus()
        {
            if (this.topScreen is TrainingScreen trainingScreen)
            {
                var count = trainingScreen.BaseController.LagsCount;
                if (count != this.lastLagsCount)
                {
                    this.view.SetLags(count);
                    if (count > this.lastLagsCount)
                    {
                        this.view.FireLagSignalEffect();
                    }
                }
                this.lastLagsCount = count;
            }
            else
            {
                // Away from training screens, null is sent to the view, but lastLagsCount keeps
                // its value for comparison on return.
                this.view.SetLags(null);
            }
        }

        /// <summary>
        /// Looks the video object up by name each call, first "Video" and then "VideoPlayer".
        /// GameObject.Find returns only active objects. If the object exists but has no AvrPlayer
        /// below it, the view is left unchanged.
        /// </summary>
        public void UpdateVideoPlayerStatus()
        {
            this.videoObject = GameObject.Find("Video") ?? GameObject.Find("VideoPlayer");
            if (this.videoObject == null)
            {
                this.view.SetNoVideo();
            }
            else
            {
                var avrPlayerComponent = this.videoObject.GetComponentInChildren<AvrPlayer>(true);

                if (avrPlayerComponent != null)
                {
                    if (avrPlayerComponent.IsFrameRendered)
                    {
                        this.view.SetAvrVideo(true);
                    }
                    else
                    {
                        this.view.SetAvrVideo(false);
                    }
                }
            }
        }
        
        /// <summary>
        /// Shows one of six sample toasts. Random.Range with integers excludes the upper bound, so
        /// the first roll gives 0–5.
        /// </summary>
        public void ShowToast()
        {
            var toast = Random.Range(0, 6) switch
            {
                0 => new Toast("This is info toast"),
                1 => new Toast("This toast is warning you", ToastStyle.Warning),
                2 => new Toast("This toast means error, be aware!", ToastStyle.Error),
                3 => new Toast("Toast of great success!", ToastStyle.Success),
                4 => new Toast("Toast requires update!", ToastStyle.Update),
                _ => new Toast("This is an extra long toast, that should definitely NOT fit to a single line! And if that isn't long enough, let's make sure that this sentence is.")
            };

            // A second roll of 0–4 chooses extras: a 3 hides the close button, a 4 adds a
            // highlighted button whose action does nothing, and other values keep the defaults.
            switch (Random.Range(0, 5))
            {
                case 3:
                    toast.CloseButton = false;
                    break;
                case 4:
                    toast.AddButton(
                        new SimpleUitkDialog.ButtonDefinition(
                            SimpleUitkDialog.ButtonStyle.Highlight, 
                            "Active action", 
                            () => {}, 
                            true));
                    break;
            }

            toast.Show();
        }

        /// <summary>
        /// Displays a random sample ride alert, but only when the recorded top screen is a
        /// TrainingScreen.
        /// </summary>
        public void ShowRideAlert()
        {
            if (!(this.topScreen is TrainingScreen trainingScreen))
            {
                return;
            }

            var careerManager = IoC.Get<CareerManager>(null);

            // The first two samples carry level view models for indices 4 and 99. These are null
            // if no CareerManager is registered, because of the null-conditional calls.
            var datas = new[]
            {
                (
                    primaryTextLeft: "NEW LEVEL",
                    primaryTextRight: "REACHED!",
                    secondaryText: "STARTER 5",
                    url: "https://cdn.example/career/badges/CareerBadge__5.png",
                    levelData: careerManager?.GetLeveViewModelByIndex(4)
                ),
                (
                    primaryTextLeft: "NEW LEVEL",
                    primaryTextRight: "REACHED!",
                    secondaryText: "LEGENDARY 100",
                    url: "https://cdn.example/career/badges/CareerBadge__99.png",
                    levelData: careerManager?.GetLeveViewModelByIndex(99)
                ),
                (
                    primaryTextLeft: "CHALLENGE",
                    primaryTextRight: "COMPLETE!",
                    secondaryText: "CLIMB 100 KM",
                    url: "https://cdn.example/career/achievements/badges/new/elevation-le_tour_elevation_gain_2022-inactive.png",
                    levelData: (CareerLevelViewModel)null
                ),
                (
                    primaryTextLeft: "ACHIEVEMENT",
                    primaryTextRight: "UNLOCKED!",
                    secondaryText: "FIND LOST GLASSES",
                    url: "https://cdn.example/career/achievements/badges/outdoor003.png",
                    levelData: (CareerLevelViewModel)null
                ),
                (
                    primaryTextLeft: "SHORT",
                    primaryTextRight: "ANNOUNCEMENT",
                    secondaryText: null,
                    url: "https://cdn.example/career/achievements/badges/outdoor001.png",
                    levelData: (CareerLevelViewModel)null
                ),
                (
                    primaryTextLeft: "LONG",
                    primaryTextRight: "ANNOUNCEMENT",
                    secondaryText: "THIS IS A PRETTY LONG TEXT TO DISPLAY",
                    url: "https://cdn.example/career/achievements/badges/outdoor002.png",
                    levelData: (CareerLevelViewModel)null
                )
            };

            // The upper bound is exclusive, so each of the samples can be chosen.
            var data = datas[Random.Range(0, datas.Length)];

            var rideAlertData = new RideAlertData
            {
                PrimaryTextLeft = data.primaryTextLeft,
                PrimaryTextRight = data.primaryTextRight,
                SecondaryText = data.secondaryText,
                Url = data.url,
                LevelData = data.levelData
            };

            trainingScreen.BaseController.ShowRideAlert(rideAlertData);

        }


        /// <summary>
        /// Turning on uses a quarter of the maximum, which is 300 W. Nothing happens before the
        /// manager has been resolved by a refresh.
        /// </summary>
        public void ToggleSimulator()
        {
            if (this.deviceSetManager == null || this.deviceSetManager.Disposed)
            {
                return;
            }

            this.SetSimulator(!this.deviceSetManager.UseSimulators, 0.25f);
        }

        /// <summary>
        /// The value is a fraction of SimulatorMaxPower, rounded to whole watts; for example, 0.5
        /// becomes 600 W. Turning off leaves SimulatorPower unchanged.
        /// </summary>
        public void SetSimulator(bool on, float value)
        {
            if (this.deviceSetManager == null || this.deviceSetManager.Disposed)
            {
                return;
            }

            if (!on)
            {
                this.deviceSetManager.UseSimulators = false;
            }
            else
            {
                this.deviceSetManager.UseSimulators = true;
                this.deviceSetManager.SimulatorPower = Mathf.RoundToInt(value * SimulatorMaxPower);
            }

            // Pushes the new state to the view straight away instead of waiting for the next
            // throttled refresh.
            this.UpdateSimulator();
        }

        private void DecreaseSimulatorPowerSmallStep()
        {
            this.IncreaseSimulatorPower(-SimulatorPowerSmallStep);
        }

        private void IncreaseSimulatorPowerSmallStep()
        {
            this.IncreaseSimulatorPower(+SimulatorPowerSmallStep);
        }

        private void DecreaseSimulatorPowerBigStep()
        {
            this.IncreaseSimulatorPower(-SimulatorPowerBigStep);
        }

        private void IncreaseSimulatorPowerBigStep()
        {
            this.IncreaseSimulatorPower(+SimulatorPowerBigStep);
        }

        /// <summary>
        /// Any step also switches simulators on. The result is clamped to 0–1200 W, so 1150 + 100
        /// gives 1200 and 5 − 10 gives 0.
        /// </summary>
        private void IncreaseSimulatorPower(int delta)
        {
            if (this.deviceSetManager == null || this.deviceSetManager.Disposed)
            {
                return;
            }

            this.deviceSetManager.UseSimulators = true;
            this.deviceSetManager.SimulatorPower =
                Mathf.Clamp(this.deviceSetManager.SimulatorPower + delta, 0, (int)SimulatorMaxPower);

            this.UpdateSimulator();
        }

        private void UpdateTopBarCareer()
        {
            if (this.topScreen != null)
            {
                // The top bar is searched for under the recorded top screen, so nothing is updated
                // if that screen has no top bar.
                var topBar = this.topScreen.gameObject.GetComponentInChildren<TopBarViewController>();
                if (topBar != null)
                {
                    topBar.UpdateCareerTest();
                }
            }
        }

        void IHandle<TopScreenChanged>.Handle(TopScreenChanged message)
        {
            // A null screen is ignored, so the last known top screen is kept.
            if (message.Screen != null)
            {
                this.topScreen = message.Screen;
            }
        }

        private void OnLowMemoryWarning()
        {
            this.view.ShowLowMemoryWarning();
        }
    }
}
