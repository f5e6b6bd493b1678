/*
 * Supplies the timed tutorial shown on the ride screen. It picks which ride the tutorial runs on,
 * fetches and caches per-user tutorial data from a remote client, and builds one of two hard-coded
 * step scenarios. ChooseTutorialRideAsync consults GetTutorialDataAsync and returns an adventure
 * route only when the AdventureTutorial flag is on and the fetched data names an adventure rider
 * on a route with a numeric id; otherwise it returns a fixed route. The rider and entity types in
 * that tuple are what GetRideTutorialScenario takes; it builds the matching scenario through
 * IsAdventureRide and passes it to Verify, which checks step timing in debug builds only. The
 * cached data field is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Tutorial.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.Utils.Units;
using static Sydenor.Backend.Translation.I18n;
using Logger = NLog.ILogger;

namespace Sydenor.Backend.Tutorial
{
    public class RideTutorialManager : IRideTutorialManager
    {
        /// <summary>
        /// Supplies the AdventureTutorial and CustomTutorial flags that gate adventure scenarios
        /// and remote tutorial data.
        /// </summary>
        private readonly IFeatureFlagManager featureFlagManager;
        /// <summary>
        /// Source of the remote tutorial ride data; called only when the CustomTutorial flag is on
        /// and nothing has been cached yet.
        /// </summary>
        private readonly IBffTutorialRideClient tutorialRideClient;
        /// <summary>
        /// Chooses the speed unit written into one adventure message: mph for Ussc, km/h for any
        /// other value.
        /// </summary>
        private readonly UnitSystem unitSystem;

        /// <summary>
        /// Holds the first successfully fetched and converted data for the life of this instance;
        /// failed fetches and flag-off results are never stored here, so a later call tries the
        /// client again.
        /// </summary>
        private RideTutorialData cachedTutorialData;

        /// <summary>
        /// Only stores its dependencies; nothing is fetched until GetTutorialDataAsync runs.
        /// </summary>
        public RideTutorialManager(string firebaseUid, IFeatureFlagManager featureFlagManager, IBffTutorialRideClient tutorialRideClient, UnitSystem unitSystem)
        {
            this.featureFlagManager = featureFlagManager;
            this.tutorialRideClient = tutorialRideClient;
            this.unitSystem = unitSystem;
        }

        /// <summary>
        /// Builds the standard scenario afresh on each call, so every Get lookup of translated text
        /// runs at build time. AppearanceTimeSec counts seconds from tutorial start, and the
        /// comment above each step gives it as hh:mm:ss; for example, 102 s is 00:01:42. Message
        /// steps carry text, an optional element path to highlight and a display length, action
        /// steps name a command, and click steps name a target element path.
        /// </summary>
        private RideTutorialScenario DefaultScenario() => new RideTutorialScenario
        {
            Steps = new List<RideTutorialScenario.Step>()
            {
                // 00:00:00 - 00:00:13
                new RideTutorialScenario.MessageStep
                {
                    // This opening message sets no DurationTimeSec, and the next step is a
                    // hide-message action at 13 s.
                    Title = Get("RideScreenTutorialInitStepTitle"),
                    Text = Get("RideScreenTutorialInitStepText"),
                    AppearanceTimeSec = 0,
                },

                // 00:00:13
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "hide-message",
                    AppearanceTimeSec = 13
                },

                // 00:00:20 - 00:00:32
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMainWidgetStepText"),
                    HighlightElement = "MainWidget",
                    AppearanceTimeSec = 20,
                    DurationTimeSec = 12
                },

                // 00:00:32 - 00:00:42
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMainWidgetZonesStepText"),
                    AppearanceTimeSec = 32,
                    DurationTimeSec = 10,
                    HighlightElement = "MainWidget/ZoneLine"
                },

                // 00:00:50 - 00:01:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialPacePartnersStep1Text"),
                    AppearanceTimeSec = 50,
                    DurationTimeSec = 10
                },

                // 00:00:50
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "spawn-tutorial-riders",
                    AppearanceTimeSec = 50
                },

                // 00:01:00 - 00:01:10
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialPacePartnersStep2Text"),
                    AppearanceTimeSec = 60,
                    DurationTimeSec = 10
                },

                // 00:01:15 - 00:01:25
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialNearbyRidersWidgetStep1Text"),
                    AppearanceTimeSec = 75,
                    DurationTimeSec = 10,
                    HighlightElement = "NearbyRidersWidget"
                },

                // 00:01:25 - 00:01:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialNearbyRidersWidgetStep2Text"),
                    AppearanceTimeSec = 85,
                    DurationTimeSec = 10,
                    HighlightElement = "NearbyRidersWidget"
                },

                // 00:01:42
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "toggle-drafting-tutorial-rider",
                    AppearanceTimeSec = 102
                },

                // 00:01:50 - 00:02:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialDraftingWidgetStep1Text"),
                    HighlightElement = "DraftingWidget",
                    AppearanceTimeSec = 110,
                    DurationTimeSec = 10
                },

                // 00:02:00 - 00:02:10
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialDraftingWidgetStep2Text"),
                    HighlightElement = "DraftingWidget",
                    AppearanceTimeSec = 120,
                    DurationTimeSec = 10
                },

                // 00:02:11
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "toggle-drafting-tutorial-rider",
                    AppearanceTimeSec = 131
                },

                // 00:02:25 - 00:02:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialRouteProfileWidgetStep1Text"),
                    HighlightElement = "RouteProfileWidget",
                    AppearanceTimeSec = 145,
                    DurationTimeSec = 10
                },

                // 00:02:35 - 00:02:45
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialRouteProfileWidgetStep2Text"),
                    HighlightElement = "RouteProfileWidget",
                    AppearanceTimeSec = 155,
                    DurationTimeSec = 10
                },

                // 00:03:00 - 00:03:10
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialClimbWidgetStepText"),
                    HighlightElement = "ClimbWidget",
                    AppearanceTimeSec = 180,
                    DurationTimeSec = 10
                },

                // 00:03:26 - 00:03:36
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialKudosWidgetStep1Text"),
                    HighlightElement = "KudosSimpleButtonWidget/KudosSimpleButton",
                    AppearanceTimeSec = 206,
                    DurationTimeSec = 10,
                },

                // 00:03:45 - 00:03:53
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialTopBarStepText"),
                    HighlightElement = "MainBox",
                    AppearanceTimeSec = 225,
                    DurationTimeSec = 8
                },

                // 00:03:53 - 00:04:03
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialCareerWidgetStepText"),
                    HighlightElement = "CareerWidget",
                    AppearanceTimeSec = 233,
                    DurationTimeSec = 10
                },

                // 00:04:18
                new RideTutorialScenario.ClickStep
                {
                    Target = "MenuButton",
                    AppearanceTimeSec = 258
                },

                // 00:04:19 - 00:4:29
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMenuCustomizationStepText"),
                    HighlightElement = "MenuPanel/Items/Customize",
                    AppearanceTimeSec = 259,
                    DurationTimeSec = 10
                },

                // 00:04:29 - 00:04:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMenuPausingStepText"),
                    HighlightElement = "MenuPanel/Footer/PauseButton",
                    AppearanceTimeSec = 269,
                    DurationTimeSec = 6
                },

                // 00:04:35
                new RideTutorialScenario.ClickStep
                {
                    Target = "MenuPanel/Header/CloseButton",
                    AppearanceTimeSec = 275
                },

                // 00:04:35 - 00:04:45
                new RideTutorialScenario.MessageStep
                {
                    Title = Get("RideScreenTutorialLastStepTitle"),
                    Text = Get("RideScreenTutorialLastStepText"),
                    AppearanceTimeSec = 275,
                    DurationTimeSec = 10
                },

                // 00:04:45
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "quit-tutorial",
                    AppearanceTimeSec = 285
                },
            }
        };

        /// <summary>
        /// Longer variant for adventure routes, running to a quit-tutorial action at 520 s
        /// (00:08:40) against 285 s for the default. Unlike DefaultScenario it reads instance
        /// state, using unitSystem for one message.
        /// </summary>
        private RideTutorialScenario AdventureScenario() => new RideTutorialScenario
        {
            Steps = new List<RideTutorialScenario.Step>()
            {
                // 00:00:10
                new RideTutorialScenario.MessageStep
                {
                    // Appears at 10 s rather than 0 and, like the default opening, sets no
                    // duration; a hide-message action follows at 35 s.
                    Title = Get("RideScreenTutorialInitStepTitle"),
                    Text = Get("RideScreenTutorialAdventureInitStepText"),
                    AppearanceTimeSec = 10,
                },

                // 00:00:35
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "hide-message",
                    AppearanceTimeSec = 35
                },

                // 00:00:40 - 00:00:50
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureMainWidgetStep1Text"),
                    HighlightElement = "MainWidget",
                    AppearanceTimeSec = 40,
                    DurationTimeSec = 10
                },

                // 00:01:20 - 00:01:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureMainWidgetStep2Text", Units.FormatUnit(unitSystem == UnitSystem.Ussc ? Unit.mph : Unit.kmh)),
                    HighlightElement = "MainWidget",
                    AppearanceTimeSec = 80,
                    DurationTimeSec = 15
                },

                // 00:01:50 - 00:02:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMainWidgetZonesStepText"),
                    HighlightElement = "MainWidget/ZoneLine",
                    AppearanceTimeSec = 110,
                    DurationTimeSec = 10
                },

                // 00:02:20 - 00:02:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureRouteProfileStepText"),
                    HighlightElement = "RouteProfileWidget",
                    AppearanceTimeSec = 140,
                    DurationTimeSec = 15
                },

                // 00:02:50 - 00:03:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureClimbWidgetStepText"),
                    HighlightElement = "ClimbWidget",
                    AppearanceTimeSec = 170,
                    DurationTimeSec = 10
                },

                // 00:03:20
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "spawn-tutorial-riders",
                    AppearanceTimeSec = 200
                },

                // 00:03:20 - 00:03:30
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureGhostRidersStepText"),
                    AppearanceTimeSec = 200,
                    DurationTimeSec = 10
                },

                // 00:03:50 - 00:04:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureNearbyRidersWidgetStep1Text"),
                    HighlightElement = "NearbyRidersWidget",
                    AppearanceTimeSec = 230,
                    DurationTimeSec = 10
                },

                // 00:04:20 - 00:04:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureRealRidersStepText"),
                    HighlightElement = "RouteProfileWidget",
                    AppearanceTimeSec = 260,
                    DurationTimeSec = 15
                },

                // 00:04:42
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "toggle-drafting-tutorial-rider",
                    AppearanceTimeSec = 282
                },

                // 00:04:50 - 00:05:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialDraftingWidgetStep1Text"),
                    HighlightElement = "DraftingWidget",
                    AppearanceTimeSec = 290,
                    DurationTimeSec = 10
                },

                // 00:05:20 - 00:05:30
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureDraftingWidgetStep2Text"),
                    HighlightElement = "DraftingWidget",
                    AppearanceTimeSec = 320,
                    DurationTimeSec = 10
                },

                // 00:05:36
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "toggle-drafting-tutorial-rider",
                    AppearanceTimeSec = 336
                },

                // 00:05:50 - 00:06:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureTopBarStepText"),
                    HighlightElement = "MainBox",
                    AppearanceTimeSec = 350,
                    DurationTimeSec = 10
                },

                // 00:06:20 - 00:06:35
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureCareerWidgetStepText"),
                    HighlightElement = "CareerWidget",
                    AppearanceTimeSec = 380,
                    DurationTimeSec = 15
                },

                // 00:06:49
                new RideTutorialScenario.ClickStep
                {
                    Target = "MenuButton",
                    AppearanceTimeSec = 409
                },

                // 00:06:50 - 00:07:05
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureMenuCustomizationStepText"),
                    HighlightElement = "MenuPanel/Items/Customize",
                    AppearanceTimeSec = 410,
                    DurationTimeSec = 15
                },

                // 00:07:20 - 00:07:30
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialMenuPausingStepText"),
                    HighlightElement = "MenuPanel/Footer/PauseButton",
                    AppearanceTimeSec = 440,
                    DurationTimeSec = 10
                },

                // 00:07:31
                new RideTutorialScenario.ClickStep
                {
                    Target = "MenuPanel/Header/CloseButton",
                    AppearanceTimeSec = 451
                },

                // 00:07:50 - 00:08:00
                new RideTutorialScenario.MessageStep
                {
                    Text = Get("RideScreenTutorialAdventureSceneryStepText"),
                    AppearanceTimeSec = 470,
                    DurationTimeSec = 10
                },

                // 00:08:30 - 00:08:40
                new RideTutorialScenario.MessageStep
                {
                    Title = Get("RideScreenTutorialLastStepTitle"),
                    Text = Get("RideScreenTutorialAdventureLastStepText"),
                    AppearanceTimeSec = 510,
                    DurationTimeSec = 10
                },

                // 00:08:40
                new RideTutorialScenario.ActionStep
                {
                    ActionType = "quit-tutorial",
                    AppearanceTimeSec = 520
                },
            }
        };

        /// <summary>
        /// IsAdventureRide re-checks the AdventureTutorial flag, so Adventure and Route passed
        /// while the flag is off still yield the default scenario. Any other pair, such as
        /// Adventure with a non-route entity, also gets the default.
        /// </summary>
        public RideTutorialScenario GetRideTutorialScenario(RideTutorialRiderType riderType, RideTutorialEntityType entityType)
        {
            var scenario = IsAdventureRide(riderType, entityType) ? AdventureScenario() : DefaultScenario();

            // Verify may sort the step list in place, so in debug builds the returned steps are
            // ordered by AppearanceTimeSec rather than by declaration order.
            Verify(scenario);
            return scenario;
        }

        /// <summary>
        /// Returns (entity id, rider type, entity type). Example: flag on and data with Adventure,
        /// Route and EntityId "123" gives (123, Adventure, Route); the same data with a non-numeric
        /// EntityId falls through to the fixed default below.
        /// </summary>
        public async Task<(int, RideTutorialRiderType, RideTutorialEntityType)> ChooseTutorialRideAsync(CancellationToken token = default)
        {
            // With the flag off, no fetch happens at all and the fallback is returned directly.
            if (featureFlagManager.GetBool(FeatureFlag.AdventureTutorial))
            {
                // When CustomTutorial is off this receives RideTutorialUtils default data, so
                // whether the adventure branch can be taken then depends on that default.
                var tutorialData = await GetTutorialDataAsync(token);

                // int.TryParse rejects null, empty, non-numeric and out-of-range ids, and each of
                // these sends control to the fallback below.
                if (IsAdventureRide(tutorialData.RiderType, tutorialData.EntityType) && int.TryParse(tutorialData.EntityId, out var id))
                {
                    return (
                        id,
                        tutorialData.RiderType,
                        tutorialData.EntityType
                    );
                }
            }

            // Fixed fallback of route 93394 with the default rider type, used whenever the
            // adventure path is not taken.
            return (
                93394,
                RideTutorialRiderType.Default,
                RideTutorialEntityType.Route
            );
        }

        /// <summary>
        /// True only when all three hold: an Adventure rider, a Route entity, and the
        /// AdventureTutorial flag on.
        /// </summary>
        private bool IsAdventureRide(RideTutorialRiderType riderType, RideTutorialEntityType entityType) =>
            riderType == RideTutorialRiderType.Adventure && entityType == RideTutorialEntityType.Route && featureFlagManager.GetBool(FeatureFlag.AdventureTutorial);

        /// <summary>
        /// Returns default data without touching the cache when CustomTutorial is off; otherwise
        /// returns the cached value, or fetches, converts and caches it. Failures return default
        /// data instead of throwing, but the exception filter lets any exception raised once the
        /// token is cancelled propagate to the caller.
        /// </summary>
        public async Task<RideTutorialData> GetTutorialDataAsync(CancellationToken token = default)
        {
            if (!featureFlagManager.GetBool(FeatureFlag.CustomTutorial))
            {
                return RideTutorialUtils.CreateDefaultData();
            }

            // A cached value is returned even if the token is already cancelled, since no token
            // check comes first.
            if (cachedTutorialData != null)
            {
                return cachedTutorialData;
            }

            try
            {
                // The token is passed through so cancellation can end the request; the exception
                // filter below decides how that surfaces.
                TutorialRideContractData data = await tutorialRideClient.GetTutorialRideDataAsync(token);

                // A null response is turned into an exception so it takes the same logged,
                // default-data path as a failed request.
                if (data == null)
                {
                    throw new Exception("Tutorial ride data is null");
                }

                // Assigns and returns in one expression; this is the only place the cache is
                // filled, and only after a non-null response.
                return cachedTutorialData = RideTutorialUtils.ToData(data);
            }
            catch (Exception e) when (!token.IsCancellationRequested)
            {
                // Logged as a warning because the caller still receives usable default data; that
                // default is not cached.
                Log.Warn(e, "Failed to fetch tutorial ride data, returning default data. Message: {Message}", e.Message);
                return RideTutorialUtils.CreateDefaultData();
            }
        }

        /// <summary>
        /// Diagnostic check that logs errors rather than throwing, so a scenario that fails it is
        /// still returned and used.
        /// </summary>
        private static void Verify(RideTutorialScenario scenario)
        {
            var steps = scenario.Steps;

            // A missing BuildConfig instance counts as non-debug, because null?.IsDebug compares
            // unequal to true.
            if (BuildConfig.GetInstance()?.IsDebug != true)
            {
                // Verification is only debug
                return;
            }

            // Logs and stops on null or empty steps, so a null list never reaches the sort below.
            if (steps == null || steps.Count == 0)
            {
                Log.Error("Tutorial scenario - scenario is empty!");
                return;
            }

            // Step times should not overlap
            double lastMessageEnd = double.MinValue;

            // Sorting first lets the overlap check compare each message only with those that start
            // earlier. This reorders the scenario's own list, and List.Sort is not stable, so
            // steps sharing a time, like the message and action at 50 s in the default scenario,
            // may swap.
            steps.Sort((a, b) => a.AppearanceTimeSec.CompareTo(b.AppearanceTimeSec));
            for (var i = 0; i < steps.Count; i++)
            {
                var step = steps[i];

                // Action and click steps are skipped entirely, so they may share times with
                // messages or fall inside them, as the action and message at 200 s in the
                // adventure scenario do.
                if (step is RideTutorialScenario.MessageStep messageStep)
                {
                    // A negative duration is reported but still fed into the end time computed
                    // below.
                    if (messageStep.DurationTimeSec < 0)
                    {
                        // The index is the position after sorting, not the declaration order in
                        // the scenario.
                        Log.Error("Tutorial scenario - Step {Index} has negative duration", i);
                    }

                    // A message needs text or a title; whitespace-only values count as missing.
                    if (string.IsNullOrWhiteSpace(messageStep.Text) && string.IsNullOrWhiteSpace(messageStep.Title))
                    {
                        Log.Error("Tutorial scenario - Step {Index} has no text or title", i);
                    }

                    // Strict less-than lets back-to-back messages pass: in the default scenario
                    // the step at 20 s lasting 12 s ends at 32, and the next message at 32 is not
                    // flagged. The first message compares against double.MinValue and never fails.
                    if (step.AppearanceTimeSec < lastMessageEnd)
                    {
                        Log.Error("Tutorial scenario - Step {Index} appears before the previous message step ends!", i);
                    }

                    // Max keeps the latest end seen so far, so a short message following a long
                    // one cannot shrink the window.
                    lastMessageEnd = Math.Max(step.AppearanceTimeSec + messageStep.DurationTimeSec, lastMessageEnd);
                }
            }
        }

        /// <summary>
        /// Static logger shared by the instance methods and the static Verify.
        /// </summary>
        private static readonly Logger Log = SydenorLogger.GetLogger();
    }
}
