/*
 * Builds and keeps up a set of simulated test riders for a training session, using the count,
 * power, speed, cadence, gender and modes stored in the local user settings. The constructor
 * copies those settings, forces fixed values during a performance test and creates the riders.
 * Subclasses supply the main rider, route, route max speed and the hooks that add riders to or
 * remove them from the session. Each Update call compares fresh settings with the stored ones: a
 * changed riders mode rebuilds everything, other value changes rescale the riders in place, and a
 * count change adds or trims riders. In RandomDistribution mode, created riders wait in a queue
 * and are released one per call, at least two seconds apart; testRiders holds every created rider,
 * added or still queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Riders.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common;
using PeldaRia.GeoMaths;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.UI.Training.TestRiders
{
    public abstract class BaseTestRidersController
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Kept as the interface type; each subclass casts it to its own training type to reach the
        /// route and main rider.
        /// </summary>
        protected readonly ITraining training;

        protected UserSettingsDataLocal userSettings;

        protected IAssetInstanceManager assetManager;

        /// <summary>
        /// Every created rider, whether already passed to AddRider or still waiting in
        /// testRidersToAdd. A rider's index here equals the order it was created with, because
        /// riders are only appended to the end and removed from the end.
        /// </summary>
        private readonly List<TestRider> testRiders = [];
        /// <summary>
        /// Not readonly, because UpdateRidersCount replaces the queue with a filtered copy when it
        /// drops a rider that is still waiting.
        /// </summary>
        private Queue<TestRider> testRidersToAdd = [];
        /// <summary>
        /// Starts at MinValue so the first queued rider is released on the first RiderAdder call
        /// without waiting.
        /// </summary>
        private DateTime lastRiderAdded = DateTime.MinValue;
        private readonly TimeSpan riderAddDelay = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Unseeded and shared; used only to pick random country codes. Avatar choices use their
        /// own Random, seeded per rider.
        /// </summary>
        private readonly Random rng = new Random();

        public BaseTestRidersController(ITraining training, UserSettingsDataLocal userSettings)
        {
            this.training = training;
            this.userSettings = userSettings;

            // Resolved from the Caliburn.Micro IoC container; CreateAvatarSetup and
            // SanitizeConfigData depend on it.
            assetManager = IoC.Get<IAssetInstanceManager>();

            PerformanceTestMode = userSettings.PerformanceTestMode;

            RidersCount = userSettings.TestRiderCount;
            RiderSpeedSource = userSettings.TestRiderSpeedSource;
            RiderMode = userSettings.TestRiderMode;
            RidersMode = userSettings.TestRidersMode;
            RiderPower = userSettings.TestRiderPower;
            // Settings hold speed in km/h but all comparisons and samples use m/s, so 36 km/h is
            // stored as 10.
            RiderSpeed = ConvertSpeedToMetersPerSecond(userSettings.TestRiderSpeed);
            RiderCadence = userSettings.TestRiderCadence;
            RiderGender = userSettings.TestRiderGender;

            // Performance tests force OnTheStart mode and a fixed cadence of 70, ignoring the user's
            // choices.
            if (IsPerformanceTestActive)
            {
                RidersMode = TestRidersMode.OnTheStart;
                RiderCadence = 70;
            }

            // Called from the base constructor, so it runs the subclass overrides of Route and
            // MainRider before the subclass constructor body. When Route is null at this point, no
            // riders are created.
            CreateRiders();
        }

        /// <summary>
        /// Subclasses may override this to use the main rider's bike. Otherwise every test rider
        /// gets the default road model.
        /// </summary>
        protected virtual BikePhysicalModelProperties BikeModel => BikePhysicalModelProperties.DefaultRoad;

        protected int RidersCount { get; set; }

        protected TestRiderSpeedSource RiderSpeedSource { get; set; }

        protected int RiderPower { get; set; }

        protected double RiderSpeed { get; set; }

        protected TestRidersMode RidersMode { get; set; }

        protected TestRiderMode RiderMode { get; set; }

        protected TestRiderGender RiderGender { get; set; }

        protected int RiderCadence { get; set; }

        protected PerformanceTestMode PerformanceTestMode { get; }

        protected bool IsPerformanceTestActive => PerformanceTestMode != PerformanceTestMode.None;

        protected abstract BaseRouteRider MainRider { get; }

        protected abstract Trajectory Route { get; }

        protected abstract Backend.Training.Route.IRouteMaxSpeed RouteMaxSpeed { get; }

        /// <summary>
        /// Skipped when there is no route or a performance test is active, so settings stay fixed
        /// for the whole test. A rebuild caused by a mode change uses the old RidersCount; the
        /// count check that follows then grows or trims the set.
        /// </summary>
        public virtual void Update(UserSettingsDataLocal userSettings)
        {
            if (Route == null || IsPerformanceTestActive)
            {
                return;
            }

            var newRiderMode = userSettings.TestRiderMode;
            var newRidersMode = userSettings.TestRidersMode;
            var newRiderPower = userSettings.TestRiderPower;
            // Converted the same way as in the constructor, so an unchanged km/h setting compares
            // equal to the stored m/s value.
            var newRiderSpeed = ConvertSpeedToMetersPerSecond(userSettings.TestRiderSpeed);
            var newRiderCadence = userSettings.TestRiderCadence;
            var newRiderSpeedSource = userSettings.TestRiderSpeedSource;
            if (newRiderMode != RiderMode || newRidersMode != RidersMode ||
                newRiderPower != RiderPower || newRiderSpeed != RiderSpeed ||
                newRiderCadence != RiderCadence ||
                newRiderSpeedSource != RiderSpeedSource)
            {
                UpdateRidersSpeedAndPosition(newRiderMode, newRidersMode, newRiderPower, newRiderSpeed, newRiderCadence, newRiderSpeedSource);
            }

            if (RiderGender != userSettings.TestRiderGender)
            {
                // Only the stored gender changes here; riders that already exist keep theirs.
                UpdateRidersGender(userSettings.TestRiderGender);
            }

            if (RidersCount != userSettings.TestRiderCount)
            {
                UpdateRidersCount(userSettings.TestRiderCount);
            }

            // Runs on every Update so that queued riders enter the session gradually.
            RiderAdder();
        }

        /// <summary>
        /// Releases at most one queued rider per call, and only in RandomDistribution mode. With
        /// ten riders queued and a two-second gap, the first is added at once and the last no
        /// sooner than about 18 seconds later, depending on how often Update runs.
        /// </summary>
        private void RiderAdder()
        {
            if (RidersMode != TestRidersMode.RandomDistribution || testRidersToAdd.Count <= 0)
            {
                return;
            }

            var now = DateTime.UtcNow;
            if (now - lastRiderAdded > riderAddDelay)
            {
                var rider = testRidersToAdd.Dequeue();
                AddRider(rider);
                lastRiderAdded = now;
            }
        }

        /// <summary>
        /// The zero-based order gives the default name (order 0 becomes "Test rider 1"), the avatar
        /// seed and the performance-test group. Any value present in configData overrides the
        /// default.
        /// </summary>
        protected TestRider CreateRider(int order, TestRiderConfigData configData = null)
        {
            // One curve built from RiderMode is shared by the power, speed and cadence samples.
            var curve = TestRiderDataHelper.CreateCurve(RiderMode);

            var gender = configData?.Gender ?? TestRiderDataHelper.GetGender(RiderGender);

            // The career level is shifted from 1-based to an index (level 3 becomes 2), or -1 when
            // there is none. Weight falls back from the config to the main rider's weight, then to
            // 75.
            TestRiderSettings settings = new()
            {
                FirebaseUid = Guid.NewGuid().ToString(),
                UserName = configData?.UserName ?? $"Test rider {order + 1}",
                Gender = gender,
                CountryCode = configData?.CountryCode ?? CountryFlagImage.CountryCodes[rng.Next(CountryFlagImage.CountryCodes.Length)],
                AvatarUrl = configData?.AvatarUrl,
                CareerLevelIndex = configData?.CareerLevel - 1 ?? -1,
                Route = Route,
                RouteMaxSpeed = RouteMaxSpeed,
                Weight = configData?.Weight ?? MainRider?.Weight ?? 75,
                AvatarSetup = GetAvatarSetup(),
                BikePhysicalModelProperties = BikeModel,
                PowerSamples = new TestRiderSamples(RiderPower, curve),
                SpeedSamples = new TestRiderSamples(RiderSpeed, curve),
                CadenceSamples = new TestRiderSamples(RiderCadence, curve),
            };

            // Default behaviour: the speed comes from the chosen source, and route distance is
            // integrated from that speed.
            var rider = new TestRider(settings)
            {

                SpeedSource = RiderSpeedSource,
                RouteDistanceSource = TestRiderRouteDistanceSource.Speed
            };

            if (IsPerformanceTestActive)
            {
                rider.SpeedSource = TestRiderSpeedSource.Custom;
                rider.RouteDistanceSource = TestRiderRouteDistanceSource.Custom;

                // The lambdas read MainRider each time they are called, so the riders follow the
                // main rider's current speed and position.
                rider.SpeedFunc = () => MainRider.Speed;
                rider.RouteDistanceFunc = () =>
                {
                    // riders are placed in groups of five, each group 5 m further ahead
                    var groupSize = 5;
                    // Integer division: orders 0 to 3 give group 0 (0 m), orders 4 to 8 give group
                    // 1 (5 m), orders 9 to 13 give group 2 (10 m).
                    var groupIndex = (order + 1) / groupSize;
                    var groupOffset = groupIndex * 5;
                    return MainRider.RouteDistance + groupOffset;
                };
            }
            else
            {
                // A configured offset pins the rider at a fixed distance from the main rider at
                // the same speed. A negative offset keeps it behind.
                if (configData?.Offset != null)
                {
                    rider.SpeedSource = TestRiderSpeedSource.Custom;
                    rider.RouteDistanceSource = TestRiderRouteDistanceSource.Custom;

                    rider.SpeedFunc = () => MainRider.Speed;
                    rider.RouteDistanceFunc = () => MainRider.RouteDistance + configData.Offset.Value;
                }
            }

            return rider;

            // Local function that captures order, configData and gender from the enclosing method.
            UserAvatarSetup GetAvatarSetup()
            {
                // DefaultPresets runs riders with no avatar setup.
                if (PerformanceTestMode == PerformanceTestMode.DefaultPresets)
                {
                    return null;
                }

                if (configData?.AvatarSetup is not null)
                {
                    return configData.AvatarSetup;
                }

                // ConvertGender turns the gender into the string form the asset manager uses to
                // filter parts.
                return CreateAvatarSetup(order, gender.ConvertGender());
            }
        }

        /// <summary>
        /// Seeding with order makes the same order pick the same parts and colours from the same
        /// asset lists. The method picks one part per category and logs and skips categories with
        /// no parts. An exception stops the filling and returns the parts collected so far.
        /// </summary>
        private UserAvatarSetup CreateAvatarSetup(int order, string gender)
        {
            Random random = new Random(order);
            var setup = new UserAvatarSetup();
            try
            {
                var categories = assetManager.GetCategories();
                foreach (string category in categories)
                {
                    var parts = assetManager.GetCategoryParts(gender, category);
                    var part = random.RandomItem(parts);
                    if (part == null)
                    {
                        Log.Error("Parts problem, no part of type {Category}!", category);
                        continue;
                    }

                    // White is the default whenever a part lists no colours.
                    string color = global::Sydenor.Backend.Avatar.Model.AvatarColorExtension.ToUnityColorString(UnityEngine.Color.white);
                    if (part.AvailableColors?.Colors?.Count > 0)
                    {
                        color = random.RandomItem(part.AvailableColors.Colors);
                    }

                    setup.Parts.Add(
                        new global::Sydenor.Backend.Avatar.Model.AvatarPart()
                        {
                            Id = part.Id,
                            Category = category,
                            Color = color,
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                Log.Error("Parts exception: {Message}", ex.Message);
            }

            return setup;
        }

        /// <summary>
        /// Does nothing without a route or with a non-positive count. In ConfigFile performance
        /// mode, a missing or empty config file means no riders at all. Config entries are reused
        /// in a cycle: 3 entries for 7 riders give entries 0, 1, 2, 0, 1, 2, 0.
        /// </summary>
        protected void CreateRiders()
        {
            if (Route == null || RidersCount <= 0)
            {
                return;
            }

            if (TryLoadConfigFile(out var configDataCollection))
            {
                SanitizeConfigData(configDataCollection);
            }
            else if (PerformanceTestMode == PerformanceTestMode.ConfigFile)
            {
                Log.Warn("Test riders configuration file is required for selected performance test mode but couldn't be loaded.");
                return;
            }

            for (var i = 0; i < RidersCount; i++)
            {
                // The collection is null when loading threw and may be empty otherwise;
                // IsNullOrEmpty covers both cases.
                var configData = !configDataCollection.IsNullOrEmpty()
                    ? configDataCollection[i % configDataCollection.Count]
                    : null;
                var newRider = CreateRider(i, configData);
                testRiders.Add(newRider);

                if (RidersMode == TestRidersMode.RandomDistribution)
                {
                    testRidersToAdd.Enqueue(newRider);
                }
                else
                {
                    AddRider(newRider);
                }
            }

            // Prepares the whole set after the loop, queued riders included, according to the
            // riders mode.
            TestRiderDataHelper.PrepareTestRiders(testRiders, RidersMode);
        }

        /// <summary>
        /// Only riders already passed to AddRider are removed from the session; queued riders were
        /// never added. Resetting lastRiderAdded lets the next queued rider in without delay.
        /// </summary>
        protected void RemoveAllRiders()
        {
            foreach (var rider in testRiders)
            {
                if (!testRidersToAdd.Contains(rider))
                {
                    RemoveRider(rider.Id);
                }
            }

            testRiders.Clear();
            testRidersToAdd.Clear();
            lastRiderAdded = DateTime.MinValue;
        }

        /// <summary>
        /// New riders take the next indices, get no config data and are prepared one by one with
        /// their index and the new total. When shrinking, riders are dropped from the end: a queued
        /// rider leaves the queue, an added rider goes through RemoveRider.
        /// </summary>
        protected void UpdateRidersCount(int ridersCount)
        {
            RidersCount = ridersCount;

            if (RidersCount > testRiders.Count)
            {
                for (var i = testRiders.Count; i < RidersCount; i++)
                {
                    var newRider = CreateRider(i);
                    testRiders.Add(newRider);

                    TestRiderDataHelper.PrepareTestRider(newRider, RidersMode, i, RidersCount);

                    if (RidersMode == TestRidersMode.RandomDistribution)
                    {
                        testRidersToAdd.Enqueue(newRider);
                    }
                    else
                    {
                        AddRider(newRider);
                    }
                }
            }
            else if (RidersCount < testRiders.Count)
            {
                for (var i = testRiders.Count - 1; i >= RidersCount; i--)
                {
                    var riderToRemove = testRiders[i];
                    testRiders.RemoveAt(i);
                    if (testRidersToAdd.Contains(riderToRemove))
                    {
                        // A Queue cannot remove one item, so it is rebuilt without that rider,
                        // keeping the order of the rest.
                        testRidersToAdd = new Queue<TestRider>(testRidersToAdd.Where((x) => x != riderToRemove));
                    }
                    else
                    {
                        RemoveRider(riderToRemove.Id);
                    }
                }
            }
        }

        /// <summary>
        /// A change of riders mode rebuilds the whole set with the new values. Otherwise each
        /// rider's base values are scaled by the ratio of new to old, which keeps the differences
        /// between riders. For example, with the setting moving from 200 W to 250 W, a rider at 180
        /// W becomes 225 W.
        /// </summary>
        protected void UpdateRidersSpeedAndPosition(TestRiderMode riderMode, TestRidersMode ridersMode, int riderPower, double riderSpeed, int riderCadence, TestRiderSpeedSource riderSpeedSource)
        {
            if (ridersMode != RidersMode)
            {
                RiderMode = riderMode;
                RidersMode = ridersMode;
                RiderPower = riderPower;
                RiderSpeed = riderSpeed;
                RiderCadence = riderCadence;
                RiderSpeedSource = riderSpeedSource;
                RemoveAllRiders();
                CreateRiders();
            }
            else
            {
                foreach (var rider in testRiders)
                {
                    // Update power
                    if (RiderPower != riderPower)
                    {
                        var riderPowerSamples = rider.GetSamples(SydenorAttribute.Power);
                        // The ratio is undefined when the old setting is 0, and scaling does not
                        // help a rider whose base is not positive, so the new value is assigned
                        // directly.
                        if (RiderPower == 0 || riderPowerSamples.BaseValue <= 0)
                        {
                            riderPowerSamples.BaseValue = riderPower;
                        }
                        else
                        {
                            riderPowerSamples.BaseValue *= (double)riderPower / RiderPower;
                        }
                    }

                    // Update speed
                    if (RiderSpeed != riderSpeed)
                    {
                        var riderSpeedSamples = rider.GetSamples(SydenorAttribute.Speed);
                        if (RiderSpeed == 0 || riderSpeedSamples.BaseValue <= 0)
                        {
                            riderSpeedSamples.BaseValue = riderSpeed;
                        }
                        else
                        {
                            riderSpeedSamples.BaseValue *= riderSpeed / RiderSpeed;
                        }
                    }

                    // Update cadence
                    if (RiderCadence != riderCadence)
                    {
                        var riderCadenceSamples = rider.GetSamples(SydenorAttribute.Cadence);
                        if (RiderCadence == 0 || riderCadenceSamples.BaseValue <= 0)
                        {
                            riderCadenceSamples.BaseValue = riderCadence;
                        }
                        else
                        {
                            riderCadenceSamples.BaseValue *= (double)riderCadence / RiderCadence;
                        }
                    }


                    // A new mode replaces the curve on all three sample sets so that they stay
                    // consistent.
                    if (RiderMode != riderMode)
                    {
                        rider.GetSamples(SydenorAttribute.Power).Curve = TestRiderDataHelper.CreateCurve(riderMode);
                        rider.GetSamples(SydenorAttribute.Speed).Curve = TestRiderDataHelper.CreateCurve(riderMode);
                        rider.GetSamples(SydenorAttribute.Cadence).Curve = TestRiderDataHelper.CreateCurve(riderMode);
                    }

                    // Applied to every rider in the set.
                    if (RiderSpeedSource != riderSpeedSource)
                    {
                        rider.SpeedSource = riderSpeedSource;
                    }
                }

                // Stored only after the loop, because the loop compares the old fields with the
                // new arguments.
                RiderMode = riderMode;
                RidersMode = ridersMode;
                RiderPower = riderPower;
                RiderSpeed = riderSpeed;
                RiderCadence = riderCadence;
                RiderSpeedSource = riderSpeedSource;
            }
        }

        /// <summary>
        /// Used by CreateRider, so the new gender only affects riders created later, through a
        /// count increase or a rebuild.
        /// </summary>
        protected void UpdateRidersGender(TestRiderGender riderGender)
        {
            RiderGender = riderGender;
        }

        private double ConvertSpeedToMetersPerSecond(double kmh)
        {
            return global::PeldaRia.Utils.Units.UnitConverter.ConvertSpeed(kmh, global::PeldaRia.Utils.Units.Unit.KilometersPerHour,
                global::PeldaRia.Utils.Units.Unit.MetersPerSecond);
        }

        /// <summary>
        /// Passes the performance config path during a performance test and null otherwise. Returns
        /// false when the result is null or empty, or when loading throws; items is null only in
        /// the last case.
        /// </summary>
        private bool TryLoadConfigFile(out List<TestRiderConfigData> items)
        {
            try
            {
                var configFilePath = IsPerformanceTestActive
                    ? TestRiderDataHelper.TestRidersPerformanceConfigFilePath
                    : null;

                items = TestRiderDataHelper.LoadTestRidersConfig(configFilePath);
                if (items is null)
                {
                    Log.Info("Test riders config file not found.");
                    return false;
                }

                if (items.Count == 0)
                {
                    Log.Info("Test riders config file is empty.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Warn("Failed to load test riders config file: " + ex.Message);
                items = null;
                return false;
            }
        }

        /// <summary>
        /// Null entries and setups without parts are skipped. Each part without a colour gets the
        /// first colour listed for it, or "ffffff" when none can be found.
        /// </summary>
        private void SanitizeConfigData(List<TestRiderConfigData> items)
        {
            foreach (var config in items)
            {
                if (config?.AvatarSetup?.Parts == null)
                {
                    continue;
                }

                foreach (var part in config.AvatarSetup.Parts.Where(x => x.Color == null))
                {
                    part.Color = assetManager.GetPartData(part.Category, part.Id)?.AvailableColors?.Colors?.FirstOrDefault() ?? "ffffff";
                }
            }
        }

        /// <summary>
        /// Implemented by subclasses to put a rider into their training session.
        /// </summary>
        protected abstract void AddRider(TestRider rider);

        protected abstract void RemoveRider(int riderId);
    }

    static class RngUtils
    {
        /// <summary>
        /// Returns default for a null or empty list; otherwise picks an index uniformly from 0 to
        /// Count - 1.
        /// </summary>
        public static T RandomItem<T>(this Random me, IList<T> collection)
        {
            if (collection == null || collection.Count == 0)
            {
                return default(T);
            }

            return collection[me.Next(0, collection.Count)];
        }
    }
}
