using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Settings
{
    public interface IAppSettingsManager : IDataEditable<AppSettingsData>
    {
        /// <summary>
        /// Passing null gives no starting settings, so loaded or default values are used.
        /// </summary>
        void Init(AppSettingsData initialSettings = null);
        AppSettingsData Load();
    }

    /// <summary>
    /// These values must be the same as in server's "AppSettingsTypes.cs" file.
    ///
    /// Gesture types can be migrated without offset (since the whole thing is new),
    /// but other types should remain the same
    /// </summary>
    public enum SettingsType
    {
        // General
        Unknown = 0,
        // Display
        RideScreenCustomization = 1,
        WorkoutScreenCustomization = 2, // Deprecated in Unity code
        MenuUiScale = 3,
        // Audio
        Sounds = 4,
        // General
        Language = 5, // Deprecated in Unity code (stored to ar... dbs for some reason?)
        // Downloads
        Downloads = 6,
        // Panorama
        Panorama = 7,
        // Ride
        RideNext = 8,
        EnableWarmupCooldown = 9,
        AutoSnapshots = 10,
        SaveWarmupCooldown = 11,
        ShowPerceivedEffortSurvey = 12,
        // Sensors
        EnableWifiSensor = 13,
        OnScreenVirtualShifting = 14, // Deprecated
        AppleHealth = 15,
        CustomDevice = 16,
        // Gestures
        NavigationRight = 17,
        NavigationLeft = 18,
        NavigationUp = 19,
        NavigationDown = 20,
        SelectAction = 21,
        BackCancel = 22,
        VirtualShiftingGearUp = 23,
        VirtualShiftingGearDown = 24,
        Kudos = 25,
        Snapshot = 26, // Deprecated
        PauseResume = 27,
        HideInterface = 28,
        SkipWorkoutSegment = 29,
        ErgModeOnOff = 30,
        CreateLap = 31,
        ChatToggle = 32,
        // Ghost riders
        GhostRiders = 33,
        RealityLevel = 34,
        // Camera
        CameraDistance = 35,
        HideOthers = 36,
        RouteSegments = 37,
        // Graphics
        GraphicsQuality = 38, // same as "GameEngineSettingsLevel"
        VideoQuality = 39, // (the same as "VideoContentRenderQuality")
        VideoHwAcceleration = 40
    }
}
