/*
 * Picks and applies Unity rendering settings (resolution, shadows, LOD bias, antialiasing, VSync,
 * anisotropic filtering) from a 0–4 quality level, or from level 5, which lets an adaptive level
 * follow measured frame rate. Settings messages set the level, and Update feeds every frame to a
 * QualityFpsMeasurer, whose nonzero result moves the adaptive level within [minimalQualityLevel,
 * 4]. Training start and end change that minimum. A debug mode replaces the level tables with
 * separately chosen indices that apply on change. Update also watches screen size to refresh UI
 * scaling.
 */
using System;
using Caliburn.Micro;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Maths;
using PeldaRia.UI.Controller;
using PeldaRia.Utils;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Menu.Settings;
using UnityEngine;
using static Sydenor.UI.UIController;

namespace Sydenor.UI.Sys.GraphicQuality
{
public class GraphicsQualityController : MonoBehaviourWithLog, 
    IHandle<GraphicsQualityChangedMessage>, IGraphicsQualityStatus
{
    /// <summary>
    /// Seconds at one adaptive level; dropping below a level sooner than this doubles that level's
    /// check interval in Update.
    /// </summary>
    private const float TimeToBeConsideredBadExperience = 40f;
    /// <summary>
    /// Minimum adaptive level at startup and after EndTraining.
    /// </summary>
    private const int DefaultMinimalQualityLevel = 3;
    /// <summary>
    /// Minimum adaptive level for training routes that are not video routes.
    /// </summary>
    private const int DefaultMinimalGpxRouteQualityLevel = 2;
    
    /// <summary>
    /// NewQuality uses the level tables in ApplyNewQuality; DebugQuality uses the debug indices in
    /// ApplyDebugQuality.
    /// </summary>
    public enum QualityModeEnum
    {
        NewQuality,
        DebugQuality
    }

    /// <summary>
    /// Holds the first instance whose Awake ran; later instances leave it unchanged.
    /// </summary>
    public static GraphicsQualityController SharedInstance => instance;

    public QualityModeEnum QualityMode => qualityMode;
    
    public int QualityLevel => qualityLevel;

    public int AutoQualityLevel => autoQualityLevel;

    /// <summary>
    /// Uses the adaptive level when the user chose level 5, otherwise the fixed level, so on
    /// desktop level 3 gives 100 riders. Both arrays hold five entries for levels 0–4.
    /// </summary>
    public int MaximumVisibleRiderModels
    {
        get
        {
            int level = qualityLevel == 5 ? autoQualityLevel : qualityLevel;
            return MaximumVisibleRiderModelsForQuality[level];
        }
    }

    /// <summary>
    /// Same effective-level lookup as MaximumVisibleRiderModels, into the video-quality table, e.g.
    /// level 4 gives 3.
    /// </summary>
    public int MaximumVideoQualityLevel
    {
        get
        {
            int level = qualityLevel == 5 ? autoQualityLevel : qualityLevel;
            return MaximumVideoQualityLevelForQuality[level];
        }
    }

    /// <summary>
    /// Each debug setter below stores the value only when it differs and applies it only in debug
    /// mode; in normal mode the value waits until SetDebugQuality(true) applies everything.
    /// </summary>
    public bool DebugForceLargeResolutionEnabled
    {
        get => debugForceLargeResolutionEnabled;
        set
        {
            if (value != debugForceLargeResolutionEnabled)
            {
                debugForceLargeResolutionEnabled = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public string[] DebugResolutionItems => debugResolutionItems;

    public int DebugResolutionIndex
    {
        get => debugResolutionIndex;
        set
        {
            if (value != debugResolutionIndex)
            {
                debugResolutionIndex = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    /// <summary>
    /// Written only by ApplyDebugResolution, even when SetResolution declines to change the screen,
    /// so it shows what was requested.
    /// </summary>
    public Vector2Int LastResolutionAttempt { get; private set; }
    public string LastResolutionAttemptReason { get; private set; }

    public string[] DebugTextureQualityItems => debugTextureQualityItems;

    public int DebugTextureQualityIndex
    {
        get => debugTextureQualityIndex;
        set
        {
            if (value != debugTextureQualityIndex)
            {
                debugTextureQualityIndex = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public string[] DebugShadowsQualityItems => debugShadowsQualityItems;

    public int DebugShadowsQualityIndex
    {
        get => debugShadowsQualityIndex;
        set
        {
            if (value != debugShadowsQualityIndex)
            {
                debugShadowsQualityIndex = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public string[] DebugLodBiasItems => debugLodBiasItems;

    public int DebugLodBiasIndex
    {
        get => debugLodBiasIndex;
        set
        {
            if (value != debugLodBiasIndex)
            {
                debugLodBiasIndex = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public string[] DebugAntialiasingItems => debugAntialiasingItems;

    public int DebugAntialiasingIndex
    {
        get => debugAntialiasingIndex;
        set
        {
            if (value != debugAntialiasingIndex)
            {
                debugAntialiasingIndex = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public bool DebugIsVsyncEnabled
    {
        get => debugIsVsyncEnabled;
        set
        {
            if (value != debugIsVsyncEnabled)
            {
                debugIsVsyncEnabled = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public bool DebugIsAnisotropicEnabled
    {
        get => debugIsAnisotropicEnabled;
        set
        {
            if (value != debugIsAnisotropicEnabled)
            {
                debugIsAnisotropicEnabled = value;
                if (qualityMode == QualityModeEnum.DebugQuality)
                {
                    ApplyQuality();
                }
            }
        }
    }

    public int AutoQualityChangeCount => autoQualityChangeCount;
    public double[] AutoQualityDurations => autoQualityDurations;
    /// <summary>
    /// While true, Update stops adding time to AutoQualityDurations and stops counting changes, but
    /// the adaptive level still moves.
    /// </summary>
    public bool IsAutoQualityAnalyticsPaused { get; set; }

    /// <summary>
    /// Rounds the display refresh rate, so a 59.94 Hz display gives 60.
    /// </summary>
    private int DisplayFps => VTMath.RoundToInt(Screen.currentResolution.refreshRateRatio.value);

    /// <summary>
    /// True while SetUnlimitedFps holds saved originals; ApplyNewQuality then leaves VSync alone.
    /// </summary>
    private bool UnlimitedFpsMode => targetFrameRate.HasValue || vSyncCount.HasValue;

    /// <summary>
    /// The order matters: defaults are read before InitEditorQualityAndFps alters frame rate in the
    /// editor, and the stored level is loaded before the measurer exists.
    /// </summary>
    private void Awake()
    {
        // A second controller keeps working but does not replace the shared instance.
        if (instance == null)
        {
            instance = this;
        }
        isDebug = BuildConfig.GetInstance().IsDebug;
        
        messenger = IoC.Get<IEventAggregator>();
        appSettingsManager = IoC.Get<AppSettingsManager>();

        // Kept so Set60FpsForAppleTV(false) can restore the startup frame rate.
        defaultTargetFrameRate = Application.targetFrameRate;
        defaultVSyncCount = QualitySettings.vSyncCount;
        log.Info("Display refresh rate: {0}, default target frame rate: {1}, default VSync count: {2}", DisplayFps, defaultTargetFrameRate, defaultVSyncCount);

        InitEditorQualityAndFps();
        // Runs while the mode is still NewQuality, so it only seeds the debug indices and applies
        // nothing.
        ResetDebugSettingsToDefault();

        InitialQualityLevelCheck();
        
        messenger.SubscribeBeginOnUIThread(this);

        float qualityIncreaseHighFps;
        float qualityIncreaseLowFps;
        float qualityDecreaseLowFps;
        float fastQualityIncreaseHighFps;
        float fastQualityIncreaseLowFps;
        float fastQualityDecreaseLowFps;
        
        // Six thresholds in the measurer's parameter order; tvOS takes a 50 Hz or other set,
        // mobile targets about 30 fps and other platforms about 60 fps.
        if (Platform.IsTvOs)
        {
            GetDefaultThresholdForAppleTV(out qualityIncreaseHighFps, out qualityIncreaseLowFps, out qualityDecreaseLowFps, out fastQualityIncreaseHighFps, out fastQualityIncreaseLowFps, out fastQualityDecreaseLowFps);
        }
        else if (Platform.IsMobile)
        {
            qualityIncreaseHighFps = 28f;
            qualityIncreaseLowFps = 26f;
            qualityDecreaseLowFps = 26f;
            fastQualityIncreaseHighFps = 29.5f;
            fastQualityIncreaseLowFps = 28f;
            fastQualityDecreaseLowFps = 18f;
        }
        else
        {
            qualityIncreaseHighFps = 58f;
            qualityIncreaseLowFps = 50f;
            qualityDecreaseLowFps = 30f;
            fastQualityIncreaseHighFps = 59.5f;
            fastQualityIncreaseLowFps = 55f;
            fastQualityDecreaseLowFps = 20f;
        }

        qualityFpsMeasurer = new QualityFpsMeasurer(qualityIncreaseHighFps, qualityIncreaseLowFps, qualityDecreaseLowFps, fastQualityIncreaseHighFps, fastQualityIncreaseLowFps, fastQualityDecreaseLowFps);
        
        // Seeds the size check so the first Update does not report a change.
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    /// <summary>
    /// Restarts frame measurement and reloads the stored level for the logged-in user's settings.
    /// </summary>
    public void OnUserLoggedIn()
    {
        qualityFpsMeasurer.RestartMeasuring();
        InitialQualityLevelCheck();
    }

    /// <summary>
    /// Video routes allow the adaptive level to fall to 0; other routes keep it at 2 or above.
    /// </summary>
    public void StartTraining(bool isVideoRoute)
    {
        if (isVideoRoute)
        {
            SetMinimalLevel(0);
        }
        else
        {
            SetMinimalLevel(DefaultMinimalGpxRouteQualityLevel);
        }
    }
    
    /// <summary>
    /// Resets check intervals of levels 0–3 to 30 s; the loop bound Length-1 leaves level 4's 36000
    /// s untouched.
    /// </summary>
    public void EndTraining()
    {
        for (int i = 0; i < checkIntervals.Length - 1; i++)
        {
            checkIntervals[i] = 30f;
        }
        qualityFpsMeasurer.RequestIncreaseTimeReset();
        SetMinimalLevel(DefaultMinimalQualityLevel);
    }

    /// <summary>
    /// Has effect only in debug builds. Originals are saved only when not already held, so calling
    /// it twice with true keeps the real values rather than the unlimited ones.
    /// </summary>
    public void SetUnlimitedFps(bool value)
    {
        if (!isDebug)
            return;
        
        if (value)
        {
            if (!targetFrameRate.HasValue)
            {
                targetFrameRate = Application.targetFrameRate;
            }
            if (!vSyncCount.HasValue)
            {
                vSyncCount = QualitySettings.vSyncCount;
            }
            
            log.Info("Setting unlimited frame rate.");
            // On desktop -1 removes the cap; mobile and tvOS are capped at the display refresh
            // rate instead. VSync 0 lets the target frame rate govern.
            if (Platform.IsDesktop)
            {
                Application.targetFrameRate = -1;
            }
            else if (Platform.IsMobile || Platform.IsTvOs)
            {
                Application.targetFrameRate = DisplayFps;
            }
            QualitySettings.vSyncCount = 0;
        }
        else
        {
            // Restores and clears each saved value, which also makes UnlimitedFpsMode false again.
            if (targetFrameRate.HasValue)
            {
                log.Info("Setting original frame rate.");
                Application.targetFrameRate = targetFrameRate.Value;
                targetFrameRate = null;
            }
            if (vSyncCount.HasValue)
            {
                QualitySettings.vSyncCount = vSyncCount.Value;
                vSyncCount = null;
            }
        }
    }

    /// <summary>
    /// tvOS only. True targets the full display rate and raises the thresholds to match, with a 50
    /// Hz display getting the 48/40/30 set; false restores the startup target and the default tvOS
    /// thresholds.
    /// </summary>
    public void Set60FpsForAppleTV(bool value)
    {
        if (!Platform.IsTvOs)
            return;

        if (value)
        {
            int fps = DisplayFps;
            Application.targetFrameRate = fps;
            log.Info($"Setting {fps} FPS for Apple TV.");
            if (fps == 50)
            {
                qualityFpsMeasurer.SetThresholds(48f, 40f, 30f, 49.5f, 45f, 20f);
            }
            else
            {
                qualityFpsMeasurer.SetThresholds(58f, 50f, 30f, 59.5f, 55f, 20f);
            }
        }
        else
        {
            Application.targetFrameRate = defaultTargetFrameRate;
            GetDefaultThresholdForAppleTV(out float qualityIncreaseHighFps, out float qualityIncreaseLowFps, out float qualityDecreaseLowFps, out float fastQualityIncreaseHighFps, out float fastQualityIncreaseLowFps, out float fastQualityDecreaseLowFps);
            qualityFpsMeasurer.SetThresholds(qualityIncreaseHighFps, qualityIncreaseLowFps, qualityDecreaseLowFps, fastQualityIncreaseHighFps, fastQualityIncreaseLowFps, fastQualityDecreaseLowFps);
            log.Info($"Restoring default target frame rate ({defaultTargetFrameRate}) for Apple TV.");
        }
    }

    /// <summary>
    /// Thresholds for the default tvOS frame rate, with a lower set when the display runs at 50 Hz.
    /// </summary>
    private void GetDefaultThresholdForAppleTV(out float qualityIncreaseHighFps, out float qualityIncreaseLowFps, out float qualityDecreaseLowFps, out float fastQualityIncreaseHighFps, out float fastQualityIncreaseLowFps, out float fastQualityDecreaseLowFps)
    {
        if (DisplayFps == 50)
        {
            qualityIncreaseHighFps = 24f;
            qualityIncreaseLowFps = 22f;
            qualityDecreaseLowFps = 22f;
            fastQualityIncreaseHighFps = 24.5f;
            fastQualityIncreaseLowFps = 23f;
            fastQualityDecreaseLowFps = 18f;
        }
        else
        {
            qualityIncreaseHighFps = 29f;
            qualityIncreaseLowFps = 27f;
            qualityDecreaseLowFps = 27f;
            fastQualityIncreaseHighFps = 29.5f;
            fastQualityIncreaseLowFps = 28f;
            fastQualityDecreaseLowFps = 18f;
        }
    }

    /// <summary>
    /// Stores the new minimum and raises the adaptive level at once if it now sits below it.
    /// </summary>
    private void SetMinimalLevel(int level)
    {
        minimalQualityLevel = level;
        ApplyMinimalLevel();
    }

    /// <summary>
    /// Only raises, never lowers: with level 1 and a new minimum of 3 the level becomes 3 and its
    /// duration restarts. ApplyNewQuality is called directly, so it runs without ApplyQuality's
    /// mode switch or exception handling.
    /// </summary>
    private void ApplyMinimalLevel()
    {
        if (autoQualityLevel < minimalQualityLevel)
        {
            autoQualityLevel = minimalQualityLevel;
            currentQualityDuration = 0f;
            ApplyNewQuality();
        }
    }
    
    /// <summary>
    /// Goes through ApplyQuality with an explicit flag, which lets SetResolution proceed on a
    /// windowed desktop when true is passed.
    /// </summary>
    public void ForceFullScreen(bool fullScreen)
    {
        ApplyQuality(fullScreen);
    }

    private void OnDestroy()
    {
        messenger.Unsubscribe(this);
    }

    /// <summary>
    /// The adaptive path runs only in NewQuality mode with level 5 chosen; the screen-size check
    /// runs in every mode.
    /// </summary>
    private void Update()
    {
        if (qualityMode == QualityModeEnum.NewQuality && qualityLevel == 5)
        {
            if (autoQualityAnalyzingEnabled && !IsAutoQualityAnalyticsPaused)
            {
                // Time spent per adaptive level, indexed by level 0–4.
                autoQualityDurations[autoQualityLevel] += Time.deltaTime;
            }
            
            int qualityDif = qualityFpsMeasurer.MeasureNextFrame();
            if (qualityDif != 0)
            {
                int newAutoQualityLevel = autoQualityLevel + qualityDif;
                
                // Steps that would leave [minimalQualityLevel, 4] are ignored, and
                // currentQualityDuration keeps its value.
                if (newAutoQualityLevel >= minimalQualityLevel && newAutoQualityLevel <= 4)
                {
                    if (autoQualityAnalyzingEnabled && !IsAutoQualityAnalyticsPaused)
                    {
                        autoQualityChangeCount++;
                    }

                    // On a drop, a stay of 40 s or less doubles the interval of the level being
                    // left (30 → 60 → 120 s on repeated quick drops); a longer stay resets it to
                    // 30 s.
                    if (newAutoQualityLevel < autoQualityLevel)
                    {
                        if (currentQualityDuration <= TimeToBeConsideredBadExperience)
                        {
                            checkIntervals[autoQualityLevel] *= 2f;
                        }
                        else
                        {
                            checkIntervals[autoQualityLevel] = 30f;
                        }
                    }

                    currentQualityDuration = 0f;
                    // Reads the interval before autoQualityLevel changes, so the measurer restarts
                    // with the interval of the level being left.
                    qualityFpsMeasurer.RestartMeasuring(checkIntervals[autoQualityLevel]);
                    
                    autoQualityLevel = newAutoQualityLevel;
                    ApplyNewQuality();
                }
            }
            else
            {
                currentQualityDuration += Time.deltaTime;
            }
        }
        
        if (CheckScreenResolutionChanged())
        {
            UpdateCanvasScaler();
        }
    }

    /// <summary>
    /// In NewQuality mode, switching to auto (5) starts adaptation from the previous fixed level (2
    /// → auto starts at 2, then raised to the minimum). A fixed level also becomes the adaptive
    /// level and stops measuring. Quality is reapplied in both modes.
    /// </summary>
    void IHandle<GraphicsQualityChangedMessage>.Handle(GraphicsQualityChangedMessage message)
    {
        if (qualityMode == QualityModeEnum.NewQuality)
        {
            qualityLevel = message.GraphicsQuality;

            if (qualityLevel != lastQualityLevel)
            {
                if (qualityLevel == 5)
                {
                    autoQualityLevel = lastQualityLevel;
                    qualityFpsMeasurer.StartMeasuring();
                    ApplyMinimalLevel();
                }
                else
                {
                    autoQualityLevel = qualityLevel;
                    qualityFpsMeasurer.StopMeasuring();
                }

                lastQualityLevel = qualityLevel;
            }
        }    
        ApplyQuality();
    }

    /// <summary>
    /// A stored -1 means unset: it becomes auto starting at level 3 and is saved back. Any other
    /// stored value sets only qualityLevel, leaving lastQualityLevel and autoQualityLevel as they
    /// were.
    /// </summary>
    void InitialQualityLevelCheck()
    {
        qualityLevel = appSettingsManager.Load().GraphicsQualityNew;

        if (qualityLevel == -1)
        {
            qualityLevel = 5;
            lastQualityLevel = 5;
            autoQualityLevel = 3;
            appSettingsManager.Save(s =>
            {
                s.GraphicsQualityNew = qualityLevel;
            });
        }
    }

    /// <summary>
    /// Clears the change count and all per-level durations so each analysis starts from zero.
    /// </summary>
    public void StartAnalyzingAutoQuality()
    {
        autoQualityAnalyzingEnabled = true;
        IsAutoQualityAnalyticsPaused = false;
        autoQualityChangeCount = 0;
        for (int i = 0; i < autoQualityDurations.Length; i++)
        {
            autoQualityDurations[i] = 0;
        }
    }

    public void StopAnalyzingAutoQuality()
    {
        autoQualityAnalyzingEnabled = false;
        IsAutoQualityAnalyticsPaused = false;
    }

    /// <summary>
    /// True only while analysis is enabled and at least one level has collected time.
    /// </summary>
    public bool HasAutoQualityAnalyzedData()
    {
        if (!autoQualityAnalyzingEnabled)
        {
            return false;
        }
        for (int i = 0; i < autoQualityDurations.Length; i++)
        {
            if (autoQualityDurations[i] != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Applies only on an actual mode change, so repeated calls with the same value do nothing.
    /// </summary>
    public void SetDebugQuality(bool debugQuality)
    {
        if (debugQuality)
        {
            if (qualityMode != QualityModeEnum.DebugQuality)
            {
                qualityMode = QualityModeEnum.DebugQuality;
                ApplyQuality();
            }
        }
        else
        {
            if (qualityMode == QualityModeEnum.DebugQuality)
            {
                qualityMode = QualityModeEnum.NewQuality;
                ApplyQuality();
            }
        }
    }

    public void ToggleDebugQuality()
    {
        if (qualityMode == QualityModeEnum.DebugQuality)
        {
            SetDebugQuality(false);
        }
        else
        {
            SetDebugQuality(true);
        }
    }

    /// <summary>
    /// Index defaults: 1920 width, full textures, shadow tier 6, LOD bias 0.5, 2x antialiasing,
    /// VSync off, anisotropic on.
    /// </summary>
    private void ResetDebugSettingsToDefault()
    {
        debugResolutionIndex = 2;
        debugTextureQualityIndex = 0;
        debugShadowsQualityIndex = 6;
        debugLodBiasIndex = 2;
        debugAntialiasingIndex = 1;
        debugIsVsyncEnabled = false;
        debugIsAnisotropicEnabled = true;
        if (qualityMode == QualityModeEnum.DebugQuality)
        {
            ApplyQuality();
        }
    }

    /// <summary>
    /// Exceptions from either path are logged as a warning and not rethrown, e.g. the
    /// ArgumentOutOfRangeException for a level outside 0–4.
    /// </summary>
    private void ApplyQuality(bool? fullScreen = null)
    {
        if (log.IsDebugEnabled && AppConfig.DebugLog.DebugVideoMonitoring)
        {
            log.Debug("Applying quality: {QualityMode} ", qualityMode);
        }
        try
        {
            switch (qualityMode)
            {
                case QualityModeEnum.NewQuality:
                    ApplyNewQuality(fullScreen);
                    break;
                case QualityModeEnum.DebugQuality:
                    ApplyDebugQuality(fullScreen);
                    break;
            }
        }
        catch (Exception e)
        {
            log.Warn(e, "Quality settings: {QualityMode} failed", qualityMode);
        }
    }

    /// <summary>
    /// Base settings common to all levels come first; the level switch then sets resolution width,
    /// antialiasing, shadows and LOD bias, and tvOS overrides width and antialiasing last.
    /// </summary>
    private void ApplyNewQuality(bool? fullScreen = null)
    {
        bool desktop = Platform.IsDesktop;
        QualitySettings.skinWeights = SkinWeights.FourBones;
        QualitySettings.anisotropicFiltering = AnisotropicFiltering.ForceEnable;
        // VSync is forced to one per frame except in the editor or while unlimited FPS is active.
        if (!Platform.IsEditor && !UnlimitedFpsMode)
        {
            QualitySettings.vSyncCount = 1;
        }
        
        if (desktop)
        {
            QualitySettings.shadowCascades = 4;
            QualitySettings.shadowCascade4Split = new Vector3(0.1f, 0.25f, 0.5f);
        }
        else
        {
            // Non-desktop platforms use no cascades and close-fit shadow projection.
            QualitySettings.shadowCascades = 0;
            QualitySettings.shadowProjection = ShadowProjection.CloseFit;
        }

        int targetResolution;
        int targetAntialiasing;
        // Level 5 resolves to the adaptive level. For example, mobile level 2 gives width 1920, 2x
        // antialiasing, high shadows at distance 25 and LOD bias 0.75.
        int qualityLvl = qualityLevel == 5 ? autoQualityLevel : qualityLevel;
        switch (qualityLvl)
        {
            case 0:
                targetResolution = 1024;
                targetAntialiasing = 0;
                QualitySettings.shadows = ShadowQuality.Disable;
                QualitySettings.lodBias = 0.4f;
                break;
            case 1:
                targetResolution = 1440;
                targetAntialiasing = 0;
                QualitySettings.shadows = ShadowQuality.Disable;
                QualitySettings.lodBias = 0.5f;
                break;
            case 2:
                targetResolution = 1920;
                targetAntialiasing = 2;
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                QualitySettings.lodBias = 0.75f;
                QualitySettings.shadowDistance = desktop ? 50 : 25;
                break;
            case 3:
                // Android stays at 1920 wide on levels 3 and 4; other platforms use 2560.
                targetResolution = Platform.IsAndroid ? 1920 : 2560;
                targetAntialiasing = 2;
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = Platform.IsDesktop ? ShadowResolution.VeryHigh : ShadowResolution.High;
                QualitySettings.lodBias = 1f;
                QualitySettings.shadowDistance = desktop ? 90 : 32;
                break;
            case 4:
                targetResolution = Platform.IsAndroid ? 1920 : 2560;
                targetAntialiasing = Platform.IsDesktop ? 4 : 2;
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = Platform.IsDesktop ? ShadowResolution.VeryHigh : ShadowResolution.High;
                QualitySettings.lodBias = 1.5f;
                QualitySettings.shadowDistance = desktop ? 120 : 32;
                if (desktop)
                {
                    // Level 4 on desktop replaces the cascade split set at the top of this method.
                    QualitySettings.shadowCascade4Split = new Vector3(0.085f, 0.22f, 0.445f);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (Platform.IsTvOs)
        {
            targetResolution = 2560;
            targetAntialiasing = 2;
        }
        
        QualitySettings.antiAliasing = targetAntialiasing;
        // Passes the target width with the force-large flag off and discards the reason that the
        // debug path records.
        Vector2Int newResolution = GraphicsQualityUtils.GetScreenResolutionFromWidth(targetResolution, false, out _);
        SetResolution(newResolution.x, newResolution.y, fullScreen);
    }

    /// <summary>
    /// Resets Unity to quality preset 3 first so each debug override starts from the same base. The
    /// first debug entry saves originals after that reset, so they hold the preset's values.
    /// </summary>
    private void ApplyDebugQuality(bool? fullScreen = null)
    {
        QualitySettings.SetQualityLevel(3, true);
        if (!originalValuesSaved)
        {
            SaveOriginalValues();
        }
        ApplyDebugResolution(fullScreen);
        ApplyDebugTextureQuality();
        ApplyDebugShadowsQuality();
        ApplyDebugLodBias();
        ApplyDebugAntialiasing();
        ApplyDebugVsync();
        ApplyDebugAnisotropic();
    }

    private void ApplyDebugResolution(bool? fullScreen = null)
    {
        // Index 2 by default picks 1920 from debugResolutionValues, which must stay parallel to
        // debugResolutionItems.
        var resolution =
            GraphicsQualityUtils.GetScreenResolutionFromWidth(debugResolutionValues[debugResolutionIndex],
                                                              debugForceLargeResolutionEnabled,
                                                              out var reason);
        SetResolution(resolution.x, resolution.y, fullScreen);
        LastResolutionAttempt = resolution;
        LastResolutionAttemptReason = reason;
    }

    // there is a bug in unity which attempts to set resolution in non-fullscreen mode while it is saying it is in fullscreen, which triggers unity's own logic for non-fullscreen ratios
    // detect it in our code as well do something to make sure that the correct aspect ratio is used for the bigger dimension,
    // portrait or landscape, because at the moment we want to keep 16:9 for landscape in anycase. Presumably, if we would set 1024 x 576 when not in fullscreen mode,
    // then unity would have changed it to 1024x768. There remaining question is what should we do in portrait mode, 
    // but for now we deem it unnecessarry to support different aspect ratios in portrait mode
    private void SetResolution(int width, int height, bool? fullScreen = null)
    {
        // On desktop builds a windowed app is left alone unless the caller passes true; null does
        // not count as a request.
        if (!Platform.IsEditor && Platform.IsDesktop)
        {
            if (!Screen.fullScreen && fullScreen != true) // null is not allowed either
            {
                log.Warn("Couldn't set custom resolution, application not in fullscreen!");
                return;
            }
        }

        // The larger dimension goes first in landscape and second in portrait: 1920×1080 becomes
        // (1920, 1080) on a wide screen and (1080, 1920) on a tall one. A null flag keeps the
        // current fullscreen state.
        var landscape = Screen.width >= Screen.height;
        var bigger = landscape ? Mathf.Max(width, height) : Mathf.Min(width, height);
        var smaller = landscape ? Mathf.Min(width, height) : Mathf.Max(width, height);
        Screen.SetResolution(bigger, smaller, fullScreen ?? Screen.fullScreen);
    }

    /// <summary>
    /// Index 0, 1 or 2 keeps full, half or quarter texture resolution, matching
    /// debugTextureQualityItems.
    /// </summary>
    private void ApplyDebugTextureQuality()
    {
        QualitySettings.masterTextureLimit = debugTextureQualityIndex;
    }

    /// <summary>
    /// Tiers 0–6 raise shadow resolution and distance (20 to 120); an index outside them throws,
    /// which ApplyQuality catches and logs.
    /// </summary>
    private void ApplyDebugShadowsQuality()
    {
        switch (debugShadowsQualityIndex)
        {
            case 0:
                QualitySettings.shadows = ShadowQuality.Disable;
                break;
            case 1:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.Low;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 20f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.1f, 0.15f, 0.25f });
                break;
            case 2:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 25f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.1f, 0.15f, 0.25f });
                break;
            case 3:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 50f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.1f, 0.15f, 0.25f });
                break;
            case 4:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 70f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.085f, 0.135f, 0.225f });
                break;
            case 5:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 90f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.1f, 0.15f, 0.25f });
                break;
            case 6:
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
                QualitySettings.shadowCascades = 4;
                QualitySettings.shadowDistance = 120f;
                QualitySettings.shadowCascade4Split =
                    GetShadowCascadesFromPercentages(new[] { 0.085f, 0.135f, 0.225f });
                break;
            default:
                throw new Exception("Invalid shadows quality index.");
        }
    }

    /*
     * First percentage is the first cascade, last percentage is the percentage of the last cascade
     * For example: CascadeShadowMethod = 4 will have 4 cascades, 3 splits and 3 percentages must be provided
     * The last percentage will be used for the last cascade which is 100% - the sum of the other percentages
     */

    private Vector3 GetShadowCascadesFromPercentages(float[] percentages)
    {

        if (percentages.Length != 3)
        {
            throw new Exception("You must provide exactly 3 percentages for the shadow cascade splits.");
        }

        float remainingPercentage = 1f;

        Vector3 result = Vector3.zero;

        for (int i = 0; i < 3; i++)
        {
            var p = percentages[i] * remainingPercentage;
            remainingPercentage -= p;
            result[i] = (i == 0) ? p : result[i - 1] + p;
        }

        return result;
    }

    /// <summary>
    /// Indexes the value array parallel to debugLodBiasItems; both must keep the same length and
    /// order.
    /// </summary>
    private void ApplyDebugLodBias()
    {
        QualitySettings.lodBias = debugLodBiasValues[debugLodBiasIndex];
    }

    /// <summary>
    /// Maps Off/2x/4x/8x to the MSAA sample counts 0, 2, 4 and 8.
    /// </summary>
    private void ApplyDebugAntialiasing()
    {
        QualitySettings.antiAliasing = debugAntialiasingValues[debugAntialiasingIndex];
    }

    private void ApplyDebugVsync()
    {
        QualitySettings.vSyncCount = debugIsVsyncEnabled ? 1 : 0;
    }

    private void ApplyDebugAnisotropic()
    {
        QualitySettings.anisotropicFiltering =
                debugIsAnisotropicEnabled ? AnisotropicFiltering.ForceEnable : AnisotropicFiltering.Disable;
    }

    /// <summary>
    /// Captures current settings once; originalValuesSaved stops later debug entries from
    /// overwriting them.
    /// </summary>
    private void SaveOriginalValues()
    {
        originalTextureQualityValue = QualitySettings.masterTextureLimit;
        originalLodBiasValue = QualitySettings.lodBias;
        originalAntialiasingValue = QualitySettings.antiAliasing;
        originalVsyncValue = QualitySettings.vSyncCount;
        originalAnisotropicValue = QualitySettings.anisotropicFiltering;
        originalValuesSaved = true;
    }

    private void RestoreOriginalValues()
    {
        QualitySettings.masterTextureLimit = originalTextureQualityValue;
        QualitySettings.lodBias = originalLodBiasValue;
        QualitySettings.antiAliasing = originalAntialiasingValue;
        QualitySettings.vSyncCount = originalVsyncValue;
        QualitySettings.anisotropicFiltering = originalAnisotropicValue;
    }

    /// <summary>
    /// Reports each size change once by storing the new size, so Update refreshes the canvas scaler
    /// only on the frame the size changes.
    /// </summary>
    private bool CheckScreenResolutionChanged()
    {
        if (lastScreenWidth == Screen.width && lastScreenHeight == Screen.height)
            return false;
        
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
        return true;
    }

    /// <summary>
    /// In the editor turns VSync off and uses the configured editor FPS, or no cap (-1) when none
    /// is set above zero.
    /// </summary>
    void InitEditorQualityAndFps()
    {
        if (Platform.IsEditor)
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = AppConfig.Development.EditorFps > 0 ? AppConfig.Development.EditorFps : -1;
        }
    }

    /// <summary>
    /// Tells the UI screen stack that scaling inputs changed after a screen size change.
    /// </summary>
    void UpdateCanvasScaler()
    {
        Instance.ScreenStack.ScalingSettingsChanged();
    }

    private QualityModeEnum qualityMode = QualityModeEnum.NewQuality;
    
    // AutoQuality - 5 corresponds with MobileLow - 3
    private int qualityLevel = 5;
    /// <summary>
    /// The level before the latest settings message; entering auto starts the adaptive level from
    /// it.
    /// </summary>
    private int lastQualityLevel = 5;
    /// <summary>
    /// Adaptive level 0–4, used in place of qualityLevel whenever that is 5.
    /// </summary>
    private int autoQualityLevel = 3;
    
    /// <summary>
    /// Per-level rider limits, higher on desktop than on other platforms.
    /// </summary>
    private readonly int[] MaximumVisibleRiderModelsForQuality = Platform.IsDesktop
        ? new[] {15, 25, 50, 100, 200}
        : new[] {15, 20, 30, 50, 80};

    private readonly int[] MaximumVideoQualityLevelForQuality = new[] {1, 1, 2, 2, 3};

    /// <summary>
    /// Passed to the resolution helper only in debug mode; the normal path always passes false.
    /// </summary>
    private bool debugForceLargeResolutionEnabled = true;
    private int debugResolutionIndex;
    private readonly string[] debugResolutionItems = new[] {"1024", "1440", "1920", "2560"};
    private readonly int[] debugResolutionValues = new[] {1024, 1440, 1920, 2560};
    private int debugTextureQualityIndex = 0;
    private readonly string[] debugTextureQualityItems = new[] {"Full", "Half", "Quarter"};
    private int debugShadowsQualityIndex;
    private readonly string[] debugShadowsQualityItems = new[] {"Tier 0", "Tier 1", "Tier 2", "Tier 3", "Tier 4", "Tier 5", "Tier 6"};
    private int debugLodBiasIndex;
    private readonly string[] debugLodBiasItems = new[] {"0.25", "0.375", "0.5", "0.75", "1", "1.5", "2", "3", "4"};
    private readonly float[] debugLodBiasValues = new[] { 0.25f, 0.375f, 0.5f, 0.75f, 1, 1.5f, 2, 3, 4 };
    private int debugAntialiasingIndex;
    private readonly string[] debugAntialiasingItems = new[] {"Off", "2x", "4x", "8x"};
    private readonly int[] debugAntialiasingValues = new[] {0, 2, 4, 8};
    private bool debugIsVsyncEnabled = false;
    private bool debugIsAnisotropicEnabled;
    private bool originalValuesSaved = false;
    private int originalTextureQualityValue;
    private float originalLodBiasValue;
    private int originalAntialiasingValue;
    private int originalVsyncValue;
    private AnisotropicFiltering originalAnisotropicValue;

    /// <summary>
    /// Seconds spent at each adaptive level while analysis runs, indexed 0–4.
    /// </summary>
    private double[] autoQualityDurations = new double[5];
    private int autoQualityChangeCount;
    /// <summary>
    /// Per-level measuring intervals in seconds; level 4's 36000 is excluded from EndTraining's
    /// reset.
    /// </summary>
    private float[] checkIntervals = new[] { 30f, 30f, 30f, 30f, 36000f};
    /// <summary>
    /// Seconds since the adaptive level last changed, compared with the 40 s limit on a drop.
    /// </summary>
    private float currentQualityDuration = 0;
    
    private IEventAggregator messenger;
    private AppSettingsManager appSettingsManager;
    private QualityFpsMeasurer qualityFpsMeasurer;
    /// <summary>
    /// Lowest level adaptation may reach; changed by StartTraining and EndTraining.
    /// </summary>
    private int minimalQualityLevel = DefaultMinimalQualityLevel;
    private bool isDebug;
    private bool autoQualityAnalyzingEnabled;

    private int lastScreenWidth;
    private int lastScreenHeight;

    private int defaultTargetFrameRate;
    private int defaultVSyncCount;
    /// <summary>
    /// Frame rate and VSync count saved by SetUnlimitedFps; non-null means unlimited mode is on.
    /// </summary>
    private int? targetFrameRate;
    private int? vSyncCount;

    private static GraphicsQualityController instance;
}
}
