namespace Sydenor.Backend.FeatureFlags
{
    public enum FeatureFlag
    {
        /// <summary>
        /// Values identify remote flags and must never be renumbered; Unknown, zero, is the
        /// fallback for unrecognised flags.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Enables diagnostics for troubles shooting
        /// </summary>
        DiagnosticsLevel = 1,

        /// <summary>
        /// Check file size after downloading, only sends log if size &lt; required
        /// </summary>
        CorruptedVideoCheck = 2,

        /// <summary>
        /// Track tile-grid browsing analytics
        /// </summary>
        TileViewAnalytics = 3,

        /// <summary>
        /// Enables global challenge panel
        /// </summary>
        GlobalChallenge = 4,

        /// <summary>
        /// Enables member panel
        /// </summary>
        AdvancedMember = 5,

        /// <summary>
        /// Enables immediate asset unloading
        /// </summary>
        ImmediateAssetsUnload = 6,

        /// <summary>
        /// Reverse trial screen behaviour
        /// </summary>
        HideReverseTrialScreen = 7,

        /// <summary>
        /// Disables Anticheat's usage on Windows-Unity builds
        /// </summary>
        DisableAnticheatSupport = 8,

        /// <summary>
        /// Enables long term challenge panel
        /// </summary>
        LongTermChallenge = 9,

        /// <summary>
        /// Enables the prioritization of riders (OWN + FRIEND)
        /// </summary>
        RidersPrioritization = 10,

        /// <summary>
        /// Enables the test riders of different partner types to be displayed
        /// </summary>
        TestRiders = 11,

        /// <summary>
        /// Enables 60 FPS pre-ride videos on Apple TV.
        /// </summary>
        AppleTV60Fps = 12,

        /// <summary>
        /// Numbers between documented flags keep their positions; new flags go at the end with the
        /// next free number.
        /// </summary>
        AthleteSnapshotCCA = 13,

        ZwiftManufacturerDataMonitoring = 14,

        CustomTutorial = 15,
        AdventureTutorial = 16,

        /// <summary>
        /// Enables map view
        /// </summary>
        MapView = 17,

        /// <summary>
        /// Default number of adaptive pace partners for new pacing setups.
        /// </summary>
        DefaultAdaptivePacePartnersCount = 18,

        /// <summary>
        /// Controls the workout scoring system
        /// </summary>
        WorkoutScoring = 19,

        /// <summary>
        /// How pace partners behave when the player is pacing/drafting.
        /// </summary>
        PacingPacePartnerBehavior = 20,

        ChatCooldownConfig = 21,

        ActivityBackupsManagement = 22,

        /// <summary>
        /// Controls the log level on the device
        /// </summary>
        ZwiftLogLevel = 23,

        /// <summary>
        /// Enables 60 FPS pre-ride videos.
        /// </summary>
        Video60Fps = 24,

        DisableOcclusion = 25,

        AsyncSnapshotCapture = 26,

        ProgressReportCompAppPromo = 27,

        /// <summary>
        /// Add new flags after this one with value 29 or higher.
        /// </summary>
        DisableVirtualLeaderWkgCap = 28,

        // Switches of the orchestrated training screens; no backend key maps them (ToFlag gives
        // "unknown"), so they read as off.
        WorkoutOrchestratedChanges = 29,
        WorkoutBffOrchestration = 30,
        OrchestratedTrainingScreen = 31,
        NewSpectatorUITemporaryViaOrchestrator = 32,

        /// <summary>
        /// Shows the training recommendation screen after the ride tutorial; it has no remote key,
        /// so it reads as off.
        /// </summary>
        RideTutorialTrainingRecommendationScreen = 33,

        // Checks the analytics of tiles shown on a screen; no backend key maps it, so it reads as off.
        UxCheckTooltips = 34,

        // The names the UI uses for the same flags.
        TargetFrameRate = AppleTV60Fps,
        DisableReverseTrial = HideReverseTrialScreen,
        AnalyticTilePath = TileViewAnalytics,

        // Switches of the first-ride tutorial and of the athlete category in the FTP settings; no
        // backend key maps them either, so they read as off.
        TutorialsOff = 36,
        ValvoLiaFeaturesInAppController = 35,

        // Switches of the first-ride screens (the paired devices and the automatic connection);
        // no backend key maps them, so they read as off.
        FTUE = 37,
        DesignThreeFor2024 = 38,
    }
}
