/*
 * Provides a fixed, time-scripted scenario for the workout ride-screen tutorial: nine message
 * steps, each with localized text, an optional title and, on most steps, a named element to
 * highlight, followed by an action step that quits the tutorial. The scenario is rebuilt on every
 * request, so the I18n.Get lookups run again each time.
 */
using Sydenor.Backend.Translation;
using Sydenor.Backend.Tutorial.Model;

namespace Sydenor.Backend.WorkoutTutorial
{
    using Sydenor.Backend.FeatureFlags;
    using NLog;
    using SoldeTia.Bff.Client;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Utils.Units;
    using global::PeldaRia.Analytics;

    /// <summary>
    /// Implements IRideWorkoutTutorialManager by returning a scenario defined entirely in code.
    /// </summary>
    public class RideWorkoutTutorialManager: IRideWorkoutTutorialManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
       
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IBffTutorialRideClient tutorialRideClient;

        public RideWorkoutTutorialManager(string firebaseUid,
            IFeatureFlagManager featureFlagManager, IBffTutorialRideClient tutorialRideClient, UnitSystem unitSystem)
        {
            this.featureFlagManager = featureFlagManager;
            this.tutorialRideClient = tutorialRideClient;
        }
        
        /// <summary>
        /// Timing follows a fixed rhythm: each step appears three seconds after the previous one
        /// ends. Step one shows from 0 to 10 s and step two appears at 13 s; 13 + 15 = 28 puts step
        /// three at 31 s. The last message ends at 129 + 10 = 139 s, so the quit action fires at
        /// 142 s. Changing one duration means shifting every later AppearanceTimeSec by hand to
        /// keep the gaps.
        /// </summary>
        private RideTutorialScenario CurrentScenario()
        {
            return new RideTutorialScenario
            {
                Steps = new()
                {
                        new RideTutorialScenario.MessageStep
                        {
                            // Only the first and ninth messages carry a title; the steps between
                            // instead highlight an element named by a plain or slash-separated
                            // path such as "WorkoutListWidget/Execution".
                            Title = I18n.Get("RideScreenWorkoutTutorialStep01Title"),
                            Text = I18n.Get("RideScreenWorkoutTutorialStep01Text"),
                            AppearanceTimeSec = 0,
                            DurationTimeSec = 10
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep02Text"),
                            HighlightElement = "WorkoutListWidget",
                            AppearanceTimeSec = 13,
                            DurationTimeSec = 15,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep03Text"),
                            HighlightElement = "WorkoutListWidget/Execution",
                            AppearanceTimeSec = 31,
                            DurationTimeSec = 15,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep04Text"),
                            HighlightElement = "MainWidget",
                            AppearanceTimeSec = 49,
                            DurationTimeSec = 15,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep05Text"),
                            HighlightElement = "WorkoutGraph",
                            AppearanceTimeSec = 67,
                            DurationTimeSec = 15,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep06Text"),
                            HighlightElement = "ErgModeButton",
                            AppearanceTimeSec = 85,
                            DurationTimeSec = 15,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep07Text"),
                            HighlightElement = "AdjustmentControls/IncreaseDecrease",
                            AppearanceTimeSec = 103,
                            DurationTimeSec = 10,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Text = I18n.Get("RideScreenWorkoutTutorialStep08Text"),
                            HighlightElement = "AdjustmentControls/Skip",
                            AppearanceTimeSec = 116,
                            DurationTimeSec = 10,
                        },
                        new RideTutorialScenario.MessageStep
                        {
                            Title = I18n.Get("RideScreenWorkoutTutorialStep09Title"),
                            Text = I18n.Get("RideScreenWorkoutTutorialStep09Text"),
                            AppearanceTimeSec = 129,
                            DurationTimeSec = 10,
                        },
                        new RideTutorialScenario.ActionStep
                        {
                            ActionType = "quit-tutorial",
                            AppearanceTimeSec = 142,
                        },
                }
            };
        }
        
        /// <summary>
        /// Returns a freshly built scenario on each call, so a caller that changes the returned
        /// object does not affect later calls.
        /// </summary>
        public RideTutorialScenario GetRideTutorialScenario()
        {
            return CurrentScenario();
        }
    }
}
