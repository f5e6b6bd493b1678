/*
 * Defines the user's settings in two serializable shapes: one kept on the device (a BaseData) and
 * one for the remote side, plus helpers around them. Extension methods compare current values with
 * the ends of the static choice arrays and read or write one-time flags. UserSettingsDataHelper
 * goes through UserDao to store or read a remember-me token in the local settings. Each settings
 * class has nested Default constants that ResetToDefault copies back into some of its fields, and
 * the remote class has a copy constructor that duplicates its collections. The event args and
 * message types wrap settings instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Common.ScreenSystem;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.User.Settings
{
   /// <summary>
   /// The minimum and maximum checks use the first and last array entries, and the arrays they read
   /// are sorted ascending.
   /// </summary>
   public static class UserSettingsDataExtensions
    {
        public static bool HasMinimalGhostRiderCount(this UserSettingsDataLocal data)
        {
            // GhostRiderCountValues starts at 0, so this is true only when no ghost riders are
            // set.
            return data.GhostRiderCount == UserSettingsDataLocal.GhostRiderCountValues[0];
        }

        public static bool HasMaximalGhostRiderCount(this UserSettingsDataLocal data)
        {
            int[] values = UserSettingsDataLocal.GhostRiderCountValues;
            // The last entry is 10, so this is true at ten ghost riders.
            return data.GhostRiderCount == values[values.Length - 1];
        }
        public static bool HasDefaultRealityLevel(this UserSettingsDataRemote data)
        {
            // Mathf.Approximately is used because RealityLevel is a float. The value 1 matches
            // Default.RealityLevel and the 1.0 entry of RealityLevels.
            return UnityEngine.Mathf.Approximately(data.RealityLevel, 1);
        }

        public static bool HasMinimalRealityLevel(this UserSettingsDataRemote data)
        {
            // Compares against 0.3, the first entry of RealityLevels.
            return UnityEngine.Mathf.Approximately(data.RealityLevel, UserSettingsDataRemote.RealityLevels[0]);
        }

        public static bool HasMaximalRealityLevel(this UserSettingsDataRemote data)
        {
            float[] values = UserSettingsDataRemote.RealityLevels;
            // Compares against 1.5, the last entry of RealityLevels.
            return UnityEngine.Mathf.Approximately(data.RealityLevel, values[values.Length - 1]);
        }

        public static bool IsFlagTrue(this UserSettingsDataRemote data, string key)
        {
            // Returns false for null data or for a key that was never set, so only a stored true
            // gives true.
            return data?.OneTimeFlags.TryGetValue(key, out var value) == true && value;
        }
        
        public static void SetFlag(this UserSettingsDataRemote data, string key, bool value)
        {
            if (data == null)
                return;

            // Does nothing when data is null, and overwrites any existing value for the key.
            data.OneTimeFlags[key] = value;
        }
    }
    
    public static class UserSettingsDataHelper
    {
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        /// <summary>
        /// Loads the settings for the given uid, replaces only the RememberMe token and writes the
        /// whole settings object back. When no settings are stored, it logs a warning and saves
        /// nothing.
        /// </summary>
        public static void SaveRememberMeData(UserDao dao, string firebaseUid, string encryptedToken)
        {
            UserSettingsDataLocal settings = dao.LoadSettings(firebaseUid);

            if (settings == null)
            {
                Log.Warn("{Name} settings is null, should not happen", nameof(SaveRememberMeData));
                return;
            }

            settings.RememberMe = encryptedToken;

            dao.SaveSettings(settings);
        }

        public static string LoadRememberMe(UserDao dao, string firebaseUid)
        {
            // Returns null when nothing is stored for the uid or no token was saved.
            return dao.LoadSettings(firebaseUid) ?.RememberMe;
        }
    }

    [Serializable]
    public class UserSettingsDataLocal : BaseData
    {
        /// <summary>
        /// Reset values for ResetToDefault; that method does not read the test rider constants.
        /// </summary>
        public static class Default
        {
            public const int GhostRiderCount = 0;
            public const bool AutoSnapshotsEnabled = true;
            public const bool KudosEnabled = true;
            public const bool HideNetRiders = false;
            public const bool PersonalBestVirtualRider = false;
            public const ScalingModifier DefaultScalingModifier = ScalingModifier.M;
            public const bool AppleIntegrationEnabled = true;
            public const int TestRiderCount = 0;
            public const int TestRiderPower = 200;
            public const int TestRiderSpeed = 20;
            public const int TestRiderCadence = 70;
            public const bool TestRiderConstantPower = false;
            public const bool WifiSensorEnabled = true;
            public const bool OnScreenVirtualShiftingEnabled = false;
            public const global::Sydenor.Backend.Device.Shifting.VirtualGearing.GearRangePreset GearRangePreset = global::Sydenor.Backend.Device.Shifting.VirtualGearing.GearRangePreset.MixedTerrain;
            public const global::Sydenor.Backend.Device.Shifting.VirtualGearing.ShiftStyle ShiftStyle = global::Sydenor.Backend.Device.Shifting.VirtualGearing.ShiftStyle.Sequential;
            /// <summary>
            /// A null default means a reset clears any chosen downloads folder.
            /// </summary>
            public const string DownloadsFolder = null;
        }
        /// <summary>
        /// A new instance starts with three ghost riders, while ResetToDefault sets
        /// Default.GhostRiderCount, which is 0.
        /// </summary>
        public const int InitialGhostRiderCount = 3;

        /// <summary>
        /// Ordered lists of allowed values; the ghost rider list is the one the minimum and maximum
        /// checks compare against.
        /// </summary>
        public static readonly int[] SimulatorPowerValues = { 0, 50, 150, 200, 300, 500, 800, 1000 };
        public static readonly int[] GhostRiderCountValues = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        public static readonly int[] TestRiderCountValues = { 0, 1, 5, 10, 20, 30, 50, 100, 200, 500, 1000, 2000, 3000, 5000 };
        public static readonly int[] TestRiderSpeedValues = { 0, 3, 6, 10, 20, 30, 40, 50, 60, 80, 100 };
        public static readonly int[] TestRiderCadenceValues = { 15, 25, 40, 50, 60, 70, 80, 90, 100 };

        //User specific
        public int GhostRiderCount { get; set; } = 3;
        public bool AutomaticSnapshotsEnabled { get; set; } = true;
        public bool KudosEnabled { get; set; } = true;
        public bool AppleHealthIntegrationEnabled { get; set; } = true;
        public ScalingModifier ScalingModifier { get; set; } = ScalingModifier.M;

        public string AppVersion { get; set; }
        /// <summary>
        /// Token written and read by UserSettingsDataHelper; ResetToDefault leaves it untouched.
        /// </summary>
        public string RememberMe { get; set; }

        //User agnostics
        public bool AntEverUsed { get; set; }
        public bool ShowDebugViews { get; set; }
        public bool HideNetRiders { get; set; }
        public bool PersonalBestVirtualRider { get; set; }
        public UserAvatarSetup LastAvatarSetup { get; set; }
        public ValvoLiaAthlete ValvoLiaAthleteInfo { get; set; }
        public bool ShowAppUpdatedScreen { get; set; }
        public PerformanceTestMode PerformanceTestMode { get; set; }
        public VideoFpsPreference VideoFpsPreference { get; set; }
        public int MaxVideoGeneration { get; set; }
        public int TestRiderCount { get; set; }
        public int TestRiderPower { get; set; } = 200;
        public int TestRiderSpeed { get; set; } = 20;
        public int TestRiderCadence { get; set; } = 70;
        public TestRiderSpeedSource TestRiderSpeedSource { get; set; }
        public TestRiderMode TestRiderMode { get; set; }
        public TestRidersMode TestRidersMode { get; set; }
        public TestRiderGender TestRiderGender { get; set; }
        public bool TestRiderConstantPower { get; set; }
        public DateTime LastFtpTestDate { get; set; }
        public bool WifiSensorEnabled { get; set; } = true;
        public bool OnScreenVirtualShiftingEnabled { get; set; }
        public GearRangePreset GearRangePreset { get; set; }
        public ShiftStyle ShiftStyle { get; set; }
        public string DownloadsFolder { get; set; }

        /// <summary>
        /// Restores twelve settings. AppVersion, RememberMe, the test rider values, the avatar and
        /// athlete data, and the remaining device flags keep their current values.
        /// </summary>
        public void ResetToDefault()
        {
            GhostRiderCount = Default.GhostRiderCount;
            AutomaticSnapshotsEnabled = Default.AutoSnapshotsEnabled;
            KudosEnabled = Default.KudosEnabled;
            HideNetRiders = Default.HideNetRiders;
            AppleHealthIntegrationEnabled = Default.AppleIntegrationEnabled;
            PersonalBestVirtualRider = Default.PersonalBestVirtualRider;
            ScalingModifier = Default.DefaultScalingModifier;
            WifiSensorEnabled = Default.WifiSensorEnabled;
            OnScreenVirtualShiftingEnabled = Default.OnScreenVirtualShiftingEnabled;
            GearRangePreset = Default.GearRangePreset;
            ShiftStyle = Default.ShiftStyle;
            DownloadsFolder = Default.DownloadsFolder;
        }
    }

    [Serializable]
    public class UserSettingsDataRemote
    {
        /// <summary>
        /// These constants serve both as property initializers and in ResetToDefault, so new and
        /// reset instances agree on every field that ResetToDefault sets.
        /// </summary>
        public static class Default
        {
            public const bool RouteAutoPause = true;
            public const bool Drafting = true;
            public const bool WarmupCooldownEnabled = false;
            public const bool SaveWarmupCooldown = false;
            public const bool RouteSegments = true;
            public const bool AllowPanorama = true;
            public const RiderCameraDistance CameraDistance = RiderCameraDistance.Middle;
            public const bool FollowLeader = false;
            public const bool RideNextEnabled = true;
            public const double OvertakingDistance = 5;
            public const float RealityLevel = 1.0f;
            public const bool MapViewKeepNorthUp = true;
            public const double MapCameraElevation = 250;
            public const bool RideChatEnabled = true;
            public const bool WorkoutChatEnabled = true;
            public const bool ShowPerceivedEffortSurvey = true;
        }

        /// <summary>
        /// Ordered choices; the reality level checks compare against the first entry, the last
        /// entry and the 1.0 entry.
        /// </summary>
        public static readonly float[] RealityLevels = {0.3f, 0.5f, 0.7f, 0.9f, 1.0f, 1.1f, 1.25f, 1.5f};
        public static readonly double[] OvertakingDistances = {2.0d, 3.0d, 4.0d, 5.0d, 6.0d, 7.0d};
        
        public bool RouteAutoPause { get; set; } = Default.RouteAutoPause;
        /// <summary>
        /// A float, so the extensions above test equality with Mathf.Approximately.
        /// </summary>
        public float RealityLevel { get; set; } = Default.RealityLevel;

        public bool DraftingEnabled { get; set; } = Default.Drafting;
        /// <summary>
        /// Tuple from int to float, int ==riderId, float==Distance in meters
        /// </summary>
        public (int Id, float Wkg)[] PacePartners { get; set; } = Array.Empty<(int Id, float Wkg)>();
        /// <summary>
        /// Starts as null, unlike the other pace partner arrays, which start empty.
        /// </summary>
        public int[] AdaptivePacePartners { get; set; } = default;
        public int[] AutoCalculatedPacePartnerIds { get; set; } = Array.Empty<int>();
        public bool RouteSegmentsEnabled { get; set; } = Default.RouteSegments;
        public double OvertakingDistance { get; set; } = Default.OvertakingDistance;
        public bool WarmupCooldownEnabled { get; set; } = Default.WarmupCooldownEnabled;
        public bool AllowPanorama { get; set; } = Default.AllowPanorama;
        public RiderCameraDistance RiderCameraDistance { get; set; } = Default.CameraDistance;
        public bool FollowLeader { get; set; } = Default.FollowLeader;
        public bool RideNextEnabled { get; set; } = Default.RideNextEnabled;
        public DateTime DistanceChallengePromptMutedUntil { get; set; } = DateTime.MinValue;

        public Dictionary<string, RideScreenCustomization> RideScreenCustomization { get; set; } = new();
        /// <summary>
        /// A ConcurrentDictionary, unlike the other maps, and the copy constructor keeps that type.
        /// </summary>
        public ConcurrentDictionary<int, int> WorkoutCustomRoutes { get; set; } = new();
        /// <summary>
        /// Keys are whatever names callers pass to SetFlag and IsFlagTrue. The copy constructor
        /// copies these flags, and ResetToDefault does not clear them.
        /// </summary>
        public Dictionary<string, bool> OneTimeFlags { get; set; } = new Dictionary<string, bool>();
        
        /// <summary>
        /// Popup ids start null; the copy constructor copies them and ResetToDefault leaves them
        /// unchanged.
        /// </summary>
        public string GlobalChallengePreviousStagePopupId { get; set; } = null;
        public string ClubChallengePopupId { get; set; } = null;
        public string ClubChallengeEndingPopupId { get; set; } = null;

        public bool SaveWarmupAndCooldownActivity { get; set; } = Default.SaveWarmupCooldown;
        public bool MapViewKeepNorthUp { get; set; } = Default.MapViewKeepNorthUp;
        public double MapCameraElevation { get; set; } = Default.MapCameraElevation;
        
        public bool RideChatEnabled { get; set; } = Default.RideChatEnabled;
        public bool WorkoutChatEnabled { get; set; } = Default.WorkoutChatEnabled;
        
        public bool ShowPerceivedEffortSurvey { get; set; } =  Default.ShowPerceivedEffortSurvey;
        
        public UserSettingsDataRemote()
        {
            
        }

        /// <summary>
        /// Builds an independent copy. Arrays are copied with ToArray, and a null array stays null.
        /// Each ride screen customization is cloned through its own copy constructor, and both
        /// dictionaries become new instances. other and its RideScreenCustomization,
        /// WorkoutCustomRoutes and OneTimeFlags must all be non-null, or the copy throws.
        /// </summary>
        public UserSettingsDataRemote(UserSettingsDataRemote other)
        {
            RouteAutoPause = other.RouteAutoPause;
            RealityLevel = other.RealityLevel;
            RouteSegmentsEnabled = other.RouteSegmentsEnabled;
            OvertakingDistance = other.OvertakingDistance;
            WarmupCooldownEnabled = other.WarmupCooldownEnabled;
            SaveWarmupAndCooldownActivity = other.SaveWarmupAndCooldownActivity;
            AllowPanorama = other.AllowPanorama;
            RiderCameraDistance = other.RiderCameraDistance;
            FollowLeader = other.FollowLeader;
            RideNextEnabled = other.RideNextEnabled;
            DraftingEnabled = other.DraftingEnabled;
            // Value tuples are copied by value, so the new array shares nothing with the source.
            PacePartners = other.PacePartners?.ToArray();
            AdaptivePacePartners = other.AdaptivePacePartners?.ToArray();
            AutoCalculatedPacePartnerIds = other.AutoCalculatedPacePartnerIds?.ToArray();
            DistanceChallengePromptMutedUntil = other.DistanceChallengePromptMutedUntil;
            RideChatEnabled = other.RideChatEnabled;
            WorkoutChatEnabled = other.WorkoutChatEnabled;
            ShowPerceivedEffortSurvey = other.ShowPerceivedEffortSurvey;
            
            RideScreenCustomization = new Dictionary<string, RideScreenCustomization>();
            
            foreach (var customization in other.RideScreenCustomization)
            {
                RideScreenCustomization[customization.Key] = new RideScreenCustomization(customization.Value);
            }
            
            // Keys and values are ints, so copying the entries gives a full copy.
            WorkoutCustomRoutes = new ConcurrentDictionary<int, int>(other.WorkoutCustomRoutes);

            GlobalChallengePreviousStagePopupId = other.GlobalChallengePreviousStagePopupId;
            ClubChallengePopupId = other.ClubChallengePopupId;
            ClubChallengeEndingPopupId = other.ClubChallengeEndingPopupId;
            
            MapViewKeepNorthUp = other.MapViewKeepNorthUp;

            OneTimeFlags = new Dictionary<string, bool>(other.OneTimeFlags);
            
            MapCameraElevation = other.MapCameraElevation;
        }
        
        /// <summary>
        /// Resets fifteen display and ride options. Pace partners, overtaking distance,
        /// customizations, custom routes, one-time flags, popup ids and the prompt mute date keep
        /// their values.
        /// </summary>
        public void ResetToDefault()
        {
            RouteAutoPause = Default.RouteAutoPause;
            RealityLevel = Default.RealityLevel;
            RouteSegmentsEnabled = Default.RouteSegments;
            WarmupCooldownEnabled = Default.WarmupCooldownEnabled;
            SaveWarmupAndCooldownActivity = Default.SaveWarmupCooldown;
            AllowPanorama = Default.AllowPanorama;
            RiderCameraDistance = Default.CameraDistance;
            FollowLeader = Default.FollowLeader;
            RideNextEnabled = Default.RideNextEnabled;
            DraftingEnabled = Default.Drafting;
            MapViewKeepNorthUp = Default.MapViewKeepNorthUp;
            MapCameraElevation = Default.MapCameraElevation;
            RideChatEnabled = Default.RideChatEnabled;
            WorkoutChatEnabled = Default.WorkoutChatEnabled;
            ShowPerceivedEffortSurvey = Default.ShowPerceivedEffortSurvey;
        }
    }

    /// <summary>
    /// Carries the settings from before and after a change, so a handler can compare them.
    /// </summary>
    public class UserSettingsLocalChangedEventArgs : EventArgs
    {
        public UserSettingsLocalChangedEventArgs(UserSettingsDataLocal oldSettings, UserSettingsDataLocal newSettings)
        {
            OldSettings = oldSettings;
            NewSettings = newSettings;
        }

        public UserSettingsDataLocal OldSettings { get; }
        public UserSettingsDataLocal NewSettings { get; }
    }

    public class UserSettingsLocalChangedMessage
    {
        public UserSettingsDataLocal Data { get; }

        public UserSettingsLocalChangedMessage(UserSettingsDataLocal data)
        {
            this.Data = data;
        }
    }

    /// <summary>
    /// Unlike the local message, Data here has a private setter and can be set only inside this
    /// class.
    /// </summary>
    public class UserSettingsRemoteChangedMessage
    {
        public UserSettingsDataRemote Data { get; private set; }

        public UserSettingsRemoteChangedMessage(UserSettingsDataRemote data)
        {
            this.Data = data;
        }
    }
}
