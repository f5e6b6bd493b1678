/*
 * Backs the settings screens. Each public member reads from or writes to one of four places: app
 * settings through AppSettingsManager, local or remote user settings through IUserSettingsManager,
 * or the device set. Many writes then publish a message on the event aggregator so that other
 * parts of the app can react. Picker-based updates receive a list position and turn it back into a
 * stored value, either by casting to an enum or by looking it up in a value array. The matching
 * Get...Items and Get...Index members build the lists and positions that the view shows. Most
 * writers compare with the stored value first and skip the save when nothing would change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Common.ScreenSystem;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Route.PerformanceTest;
using Sydenor.Backend.Route.TestRider;
using Sydenor.Backend.Route.Video.Selection;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Menu.Settings;
using Sydenor.UI.Sys.Sounds;
using Sydenor.UI.Training;
using Sydenor.UI.Training.AR;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.RideSettings.PacePartners;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Common;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.Settings
{
    using UIUtils = Sydenor.UI.Common.UIUtils;
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    /// <summary>
    /// Settings logic behind a settings screen. The base is constructed with
    /// subscribeBeginOnUIThread set to true, and the inherited messenger is used to publish change
    /// messages.
    /// </summary>
    public class SettingsController : EventAggregatorSubscriber
    {
        private readonly AppSettingsManager            appSettingsManager;
        private readonly TrainingARController          arController;
        private readonly DeviceSetManager              deviceSetManager;
        private readonly IFeatureFlagManager           featureFlagManager;
        private readonly IUserProfileManager           userProfileManager;
        private readonly SoundsController              soundsController;
        private readonly SydenorUrlProvider              urlProvider;
        private readonly IUserSettingsManager          userSettingsManager;
        private readonly IBffMiscClient                bffMiscClient;

        /// <summary>
        /// The screen that owns this controller. Dialogs are shown on it, and
        /// ResetSettingsToDefault and ShowRidePartnersManagementInRideScreen check its concrete
        /// type.
        /// </summary>
        private readonly UitkScreen screen;

        /// <summary>
        /// Calls Load on every access, so each read returns what the manager currently holds rather
        /// than a value cached here.
        /// </summary>
        public AppSettingsData AppSettingsData => appSettingsManager.Load();

        /// <summary>
        /// Like AppSettingsData, both user settings properties fetch from the manager on every
        /// access.
        /// </summary>
        public UserSettingsDataLocal  UserSettingsDataLocal  => userSettingsManager.GetLocalSettings();
        public UserSettingsDataRemote UserSettingsDataRemote => userSettingsManager.GetRemoteSettings();

        /// <summary>
        /// False when there is no bike device set as well as when virtual shifting is off.
        /// </summary>
        public bool IsVirtualShiftingActive => deviceSetManager.BikeDeviceSet is {IsVirtualShiftingActive: true};

        /// <summary>
        /// Starts empty so readers never see null while FetchHints is still running; it is replaced
        /// as a whole once the fetch finishes.
        /// </summary>
        public Dictionary<SettingsType, SettingsHintData> HintsData { get; private set; } = new();

        public SettingsController(AppSettingsManager appSettingsManager, 
                                  IUserSettingsManager userSettingsManager,
                                  DeviceSetManager deviceSetManager,
                                  IFeatureFlagManager featureFlagManager,
                                  IUserProfileManager userProfileManager, 
                                  SydenorUrlProvider urlProvider,
                                  SoundsController soundsController,
                                  TrainingARController arController,
                                  IBffMiscClient bffMiscClient,
                                  UitkScreen screen) : base(subscribeBeginOnUIThread: true)
        {
            this.appSettingsManager = appSettingsManager;
            this.userSettingsManager = userSettingsManager;
            this.deviceSetManager = deviceSetManager;
            this.featureFlagManager = featureFlagManager;
            this.userProfileManager = userProfileManager;
            this.urlProvider = urlProvider;
            this.soundsController = soundsController;
            this.arController = arController;
            this.bffMiscClient = bffMiscClient;
            this.screen = screen;
            // Fire-and-forget: the constructor does not wait, so HintsData stays empty until the
            // backend answers.
            FetchHints().AsyncCall();
        }

        private async Task FetchHints()
        {
            var hints = await bffMiscClient.GetSettingsHintsAsync();
            // Hint types that map to SettingsType.Unknown are dropped before building the dictionary.
            // Two hints mapping to the same type would make ToDictionary throw. A null response
            // leaves an empty dictionary, never null.
            HintsData = hints?.Where(h => h.Type.ConvertToSettingsType() != SettingsType.Unknown).ToDictionary(h => h.Type.ConvertToSettingsType(), h => new SettingsHintData(h)) 
                        ?? new Dictionary<SettingsType, SettingsHintData>();
        }

        /// <summary>
        /// Language codes, in the same order as SupportedLanguagesLong and SupportedLanguagesFlags,
        /// so one picker index selects the same language in all three.
        /// </summary>
        public static string[] SupportedLanguages => I18n.Instance.SupportedLangs;

        public List<string> SupportedLanguagesLong => I18n.Instance.SupportedLangLongs.ToList();

        /// <summary>
        /// Builds one image path per language code by appending the code to a fixed prefix, for
        /// example code x becomes ".../square-flag-x".
        /// </summary>
        public List<string> SupportedLanguagesFlags => SupportedLanguages.Select(x => "Images/Design3/Settings/Flags/square-flag-" + x).ToList();
        
        public bool CanShowDownloadsSettings => Platform.IsDesktop;

        public void UpdateMenuScale(int index)
        {
            // The picker index is cast straight to the enum, so the picker items must follow
            // ScalingModifier's numeric order.
            var newScalingRatio = (ScalingModifier) index;
            userSettingsManager.SaveLocalSettings(x => {
                x.ScalingModifier = newScalingRatio;
            });
            // Published after the save so that listeners reading the local settings see the new
            // scale.
            messenger.PublishOnUIThread(new UIScaleChangedMessage());
        }

        public async Task OpenRidersPortalUrl()
        {
            // The public URL is built first because it serves both as the fallback when the
            // authenticated URL cannot be fetched and as the QR content.
            var publicUrl = urlProvider.GetPublicUrl(RidersPortalAuthUrl.UserSettings.ToPublic());
            if(AppConfig.CanUseExternalBrowser)
            {
                try {
                    // Fetching the authenticated URL is asynchronous and may throw; any exception
                    // falls through to opening the public URL instead.
                    var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.UserSettings);
                    UIUtils.OpenUrl(url);
                } catch {
                    UIUtils.OpenUrl(publicUrl);
                }
            }
            else
            {
                //If device does not support or block opening external browser, then open a dialog and display QR here
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(
                                                 title: I18n.Get("RidersPortalButton").ToUpper(), 
                                                 url: publicUrl.ToString()));
                screen.ShowDialog(dialog, true); //Show dialog on currently visible screen
            }
        }
        
        public void ShowResetSettingsToDefaultDialog()
        {
            // Confirmation dialog; only the "yes" button carries a callback, which runs
            // ResetSettingsToDefault, while "no" just closes the dialog.
            var dialog = new SimpleUitkDialog(
                I18n.Get("ResetSettingsDialogTitle"),
                I18n.Get("ResetSettingsDialogDescription"),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.General.Get("yesButton"),
                    ResetSettingsToDefault),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Default,
                    I18n.General.Get("noButton"))
            );

            screen.ShowDialog(dialog, false);
        }
        
        public void ShowActivityBackupsScreen()
        {
            // Pushes a newly created screen onto the screen stack on top of the current one.
            Screens.Push(Screens.Create<ActivityBackupsScreen>());
        }
        
        /// <summary>
        /// Resets all three stores in turn: local user settings, remote user settings, then app
        /// settings.
        /// </summary>
        private void ResetSettingsToDefault()
        {
            userSettingsManager.SaveLocalSettings(s => s.ResetToDefault());
            userSettingsManager.SaveRemoteSettings(s => s.ResetToDefault());
            appSettingsManager.Save(s => s.ResetToDefault());
            // The reset may change the UI scale kept in local settings, so listeners are told to
            // re-read it.
            messenger.PublishOnUIThread(new UIScaleChangedMessage());
            // Only a dashboard settings screen is refreshed in place to show the defaults; other
            // screen types are left as they are.
            if(screen is DashboardSettingsScreen dashboard) dashboard.Refresh();
        }

        public void ShowUpdateLanguageDialog(int i)
        {
            // An out-of-range index resolves to the default language, and choosing the current
            // language shows no dialog at all.
            var lang = GetLangForIndex(i);
            if(lang == I18n.Instance.Lang) return;
            // SupportedLangLongs is read at the same position as SupportedLangs, which treats the
            // two lists as parallel by index.
            var langFull = I18n.Instance.SupportedLangLongs[i];
            
            var dialog = new SimpleUitkDialog(
                I18n.Get("LanguageChangeDialogTitle", langFull),
                I18n.Get("LanguageChangeDialogDescription"),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Highlight,
                    I18n.General.Get("yesButton"),
                    () => UpdateLanguage(i)),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Default,
                    I18n.General.Get("noButton"))
            );

            screen.ShowDialog(dialog, false);
        }

        private void UpdateLanguage(int index)
        {
            // Checked again because the dialog callback runs later, by which time the language may
            // already have changed.
            var lang = GetLangForIndex(index);

            if(lang == I18n.Instance.Lang) return;

            // The language is switched in I18n first; the user profile, the local fallback
            // language and the change message follow.
            I18n.Instance.SetLang(lang);
            // SaveIf receives the builder result, so whether the profile is actually written is
            // decided by that call.
            userProfileManager.SaveIf(u => u.WithLanguage(lang).Done());
            appSettingsManager.Save(s => s.LocalFallbackLanguage = lang);
            // Unlike the other messages here, this one is published on the current thread rather
            // than marshalled to the UI thread.
            messenger.PublishOnCurrentThread(new SelectedLanguageChangedMessage(lang));
        }

        private string GetLangForIndex(int index) 
            => index < 0 || index >= SupportedLanguages.Length ? I18n.Instance.DefaultLang : SupportedLanguages[index];

        public int GetIndexForLang(string lang)
        {
            var index = Array.IndexOf(SupportedLanguages, lang);
            // A language that is not supported maps to position 0 instead of -1, so the picker
            // always has a valid selection.
            if(index == -1) index = 0;
            return index;
        }

        public void UpdateSoundsEnabled(bool enable)
        {
            appSettingsManager.Save(s => { s.SoundsEnabled = enable; });
            // Besides persisting the flag, it is applied to the live SoundsController at once.
            soundsController.SoundsEnabled = enable;
        }

        public void UpdateDownloadsFolder(string folderPath)
        {
            // The lambda returns false when the folder is unchanged, which signals the If variant
            // that there is nothing to store; the Update methods below that use
            // SaveLocalSettingsIf or SaveRemoteSettingsIf follow the same shape.
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if (folderPath == s.DownloadsFolder) return false;
                s.DownloadsFolder = folderPath;
                return true;
            });
        }

        public void UpdateAllowPanorama(bool allow)
        {
            // Stored in remote settings, unlike local-only flags such as the downloads folder or
            // Wi-Fi sensor.
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(s.AllowPanorama == allow) return false;
                s.AllowPanorama = allow;
                return true;
            });
        }

        public void UpdateRouteSegmentsEnabled(bool enable)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(enable == s.RouteSegmentsEnabled) return false;
                s.RouteSegmentsEnabled = enable;
                return true;
            });
        }

        public void UpdateRideNextEnabled(bool enable)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(s.RideNextEnabled == enable) return false;
                s.RideNextEnabled = enable;
                return true;
            });
        }

        public void UpdateWarmupCooldownEnabled(bool enable)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(s.WarmupCooldownEnabled == enable) return false;
                s.WarmupCooldownEnabled = enable;
                return true;
            });
        }
        
        public void UpdateWifiSensorEnabled(bool wifiSensorEnabled)
        {
            userSettingsManager.SaveLocalSettingsIf(local =>
            {
                if (local.WifiSensorEnabled == wifiSensorEnabled) return false;
                local.WifiSensorEnabled = wifiSensorEnabled;
                return true;
            });
        }
        
        public void UpdateOnScreenVirtualShiftingEnabled(bool onScreenShiftingEnabled)
        {
            userSettingsManager.SaveLocalSettingsIf(local =>
            {
                if (local.OnScreenVirtualShiftingEnabled == onScreenShiftingEnabled) return false;
                local.OnScreenVirtualShiftingEnabled = onScreenShiftingEnabled;
                return true;
            });
        }

        public void UpdateAutomaticSnapshotsEnabled(bool enable)
        {
            // Written unconditionally, with no comparison against the stored value first.
            userSettingsManager.SaveLocalSettings(s => s.AutomaticSnapshotsEnabled = enable);
        }

        public void UpdateSaveWarmupCooldown(bool save)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(save == s.SaveWarmupAndCooldownActivity) return false;
                s.SaveWarmupAndCooldownActivity = save;
                return true;
            });
        }

        public void UpdateShowRpeSurvey(bool show)
        {
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(show == s.ShowPerceivedEffortSurvey) return false;
                s.ShowPerceivedEffortSurvey = show;
                return true;
            });
        }

        public bool CanShowEnabledAppleHealth => Platform.IsIos;
        
        public void UpdateAppleHealthEnabled(bool enable)
        {
            userSettingsManager.SaveLocalSettings(s => s.AppleHealthIntegrationEnabled = enable);
        }

        /// <summary>
        /// Picker labels whose order must match RiderCameraDistance's numeric values, because
        /// UpdateRiderCameraDistance casts the index directly.
        /// </summary>
        public List<string> GetRiderCameraDistanceItems => new()
        {
            I18n.Settings.Get("settingsRiderCameraDistanceItemMe"),
            I18n.Settings.Get("settingsRiderCameraDistanceItemNear"),
            I18n.Settings.Get("settingsRiderCameraDistanceItemMiddle"),
            I18n.Settings.Get("settingsRiderCameraDistanceItemFar")
        };

        public void UpdateRiderCameraDistance(int index)
        {
            var distance = (RiderCameraDistance) index;
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(distance == s.RiderCameraDistance) return false;
                s.RiderCameraDistance = distance;
                return true;
            });
        }

        public void UpdateRealityLevel(bool increase)
        {
            // Steps one position through the RealityLevels array. If the current level is not in
            // the array, IndexOf gives -1, so increasing lands on 0 and decreasing gives -2, which
            // the clamp raises to 0.
            var realityLevelIndex = UserSettingsDataRemote.RealityLevels.IndexOf(UserSettingsDataRemote.RealityLevel);
            realityLevelIndex = increase ? realityLevelIndex + 1 : realityLevelIndex - 1;
            // Clamping keeps the index within the array, so stepping past either end leaves the
            // level at the first or last entry.
            realityLevelIndex = Math.Clamp(realityLevelIndex, 0, UserSettingsDataRemote.RealityLevels.Length - 1);

            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                // The levels are floats, so Mathf.Approximately is used instead of == to decide
                // whether anything changed.
                if(Mathf.Approximately(s.RealityLevel, UserSettingsDataRemote.RealityLevels[realityLevelIndex])) return false;
                s.RealityLevel = UserSettingsDataRemote.RealityLevels[realityLevelIndex];
                return true;
            });
        }

        /// <summary>
        /// Set through SetRoute and read by ShowRidePartnersManagementInRideScreen for its Id, so
        /// SetRoute must be called before that method.
        /// </summary>
        private RouteDetail route;
        
        public void SetRoute(RouteDetail route)
        {
            this.route = route;
        }
        
        public void ShowRidePartnersManagementInRideScreen()
        {
            PacePartnerManager pacePartnerManager = null;
            // Partner management is only allowed from an in-ride settings screen; any other owner
            // screen causes an InvalidOperationException.
            if(screen is not InRideSettingsScreen inRideSettingsScreen)
            {
                throw new InvalidOperationException("Ride partner management can only be shown from an in-ride settings screen!");
            }

            // Stays null if no RouteTrainingScreen exists or its controller is not an
            // IRouteTrainingScreenController; the null is passed on to Init as is.
            pacePartnerManager = (Screens.GetScreen<RouteTrainingScreen>()?.BaseController as IRouteTrainingScreenController)?.PacePartnerManager;

            var partnerManagementScreen = Screens.Create<RidePartnerManagementScreen>();
            partnerManagementScreen.Init(route.Id, true, pacePartnerManager);
            // When the management screen closes, the in-ride settings screen refreshes to reflect
            // any changes.
            partnerManagementScreen.OnCloseAction = () => inRideSettingsScreen.Refresh();
            Screens.Push(partnerManagementScreen);
        }

        public void UpdateGhostRidersCount(bool increase)
        {
            // Same stepping scheme as UpdateRealityLevel, over GhostRiderCountValues. The counts
            // are compared with plain equality rather than approximately.
            var ghostRidersIndex = UserSettingsDataLocal.GhostRiderCountValues.IndexOf(UserSettingsDataLocal.GhostRiderCount);
            ghostRidersIndex = increase ? ghostRidersIndex + 1 : ghostRidersIndex - 1;
            ghostRidersIndex = Math.Clamp(ghostRidersIndex, 0, UserSettingsDataLocal.GhostRiderCountValues.Length - 1);
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(s.GhostRiderCount == UserSettingsDataLocal.GhostRiderCountValues[ghostRidersIndex]) return false;
                s.GhostRiderCount = UserSettingsDataLocal.GhostRiderCountValues[ghostRidersIndex];
                return true;
            });
        }

        public void UpdateHideNetRiders(bool hide)
        {
            userSettingsManager.SaveLocalSettings(s => s.HideNetRiders = hide);
        }
        
        public List<string> GetVideoQualityItems()
        {
            // Builds one label per streaming quality, followed by a final localized Auto entry.
            // For example, qualities 1080 and 1440 give "1080 (HD)", "1440 (2K)", then Auto.
            var qualities = RouteVideoData.StreamingQualities;
            var result    = new List<string>();
            foreach(var quality in qualities)
            {
                if(quality == 1080)
                {
                    result.Add($"{quality} (HD)");
                }
                else if(quality == 1440)
                {
                    result.Add($"{quality} (2K)");
                }
                else
                {
                    result.Add($"{quality}");
                }
            }

            result.Add(I18n.Settings.Get("settingsGraphicsQualityItemAuto"));
            return result;
        }

        public int GetVideoQualityIndex()
        {
            var settingsData = AppSettingsData;
            var qualities    = GetVideoQualityItems();
            var quality      = settingsData.VideoQuality;
            // Matches the first label that starts with the stored quality, so a stored 1080 finds
            // "1080 (HD)".
            var index        = qualities.FindIndex(item => item.StartsWith($"{quality}"));
            // An unmatched stored quality selects position 1. Auto mode then overrides any match
            // and selects the last entry, the Auto label.
            if(index == -1) index = 1;
            if(settingsData.VideoAutoQuality) index = qualities.Count - 1;
            return index;
        }

        public string GetVideoQualityItem()
        {
            var qualities = GetVideoQualityItems();
            var index     = GetVideoQualityIndex();
            // Returns the label at the position GetVideoQualityIndex selected, using a freshly
            // built list.
            return qualities[index];
        }
        
        public void UpdateVideoQuality(int index)
        {
            var settingsData = AppSettingsData;
            // An index equal to the number of streaming qualities is the trailing Auto item added
            // by GetVideoQualityItems.
            if(index == RouteVideoData.StreamingQualities.Length)
            {
                if(settingsData.VideoAutoQuality) return;
                appSettingsManager.Save(s => s.VideoAutoQuality = true);
                // The message carries the stored fixed quality alongside the auto flag, because
                // switching to auto leaves VideoQuality unchanged.
                messenger.PublishOnUIThread(new VideoQualityChangedMessage(settingsData.VideoQuality, true));
            }
            else
            {
                // A negative index falls back to quality 720; any other index must lie inside
                // StreamingQualities.
                var quality = index < 0 ? 720 : RouteVideoData.StreamingQualities[index];
                // Nothing is saved or published only when the quality matches and auto is already
                // off; choosing the same quality while in auto mode still turns auto off.
                if(settingsData.VideoQuality == quality && settingsData.VideoAutoQuality == false) return;

                appSettingsManager.Save(s =>
                {
                    s.VideoQuality     = quality;
                    s.VideoAutoQuality = false;
                });

                messenger.PublishOnUIThread(new VideoQualityChangedMessage(quality, false));
            }
        }

        /// <summary>
        /// Six labels with Auto last. UpdateGraphicsQuality stores the value it receives as
        /// GraphicsQualityNew without mapping it.
        /// </summary>
        public List<string> GetGraphicsQualityItems => new()
        {
            I18n.Settings.Get("settingsGraphicsQualityItemVeryLow"),
            I18n.Settings.Get("settingsGraphicsQualityItemLow"),
            I18n.Settings.Get("settingsGraphicsQualityItemNormal"),
            I18n.Settings.Get("settingsGraphicsQualityItemHigh"),
            I18n.Settings.Get("settingsGraphicsQualityItemVeryHigh"),
            I18n.Settings.Get("settingsGraphicsQualityItemAuto")
        };

        public void UpdateGraphicsQuality(int quality)
        {
            // Skipping an unchanged value also suppresses the GraphicsQualityChangedMessage.
            if(AppSettingsData.GraphicsQualityNew == quality) return;
            appSettingsManager.Save(s => s.GraphicsQualityNew = quality);
            messenger.PublishOnUIThread(new GraphicsQualityChangedMessage(quality));
        }

        public void UpdateVideoHwAcceleration(bool value)
        {
            // As with graphics quality, an unchanged value neither saves nor publishes.
            if(AppSettingsData.VideoHWAcceleration == value) return;

            appSettingsManager.Save(s => s.VideoHWAcceleration = value);
            messenger.PublishOnUIThread(new VideoHWAccelerationChangedMessage(value));
        }

        public bool ShowDevSection => featureFlagManager.CanShowDevSettings();
        /// <summary>
        /// Both conditions must hold: the platform is not tvOS and the ActivityBackupsManagement
        /// flag is on.
        /// </summary>
        public bool AllowActivityBackupsScreen() => !Platform.IsTvOs && featureFlagManager.GetBool(FeatureFlag.ActivityBackupsManagement);
        public bool ShowRemoteControlSection => !Platform.IsTvOs;

        public bool SimulatorEnabled
        {
            // These simulator properties pass straight through to the device set manager; nothing
            // is stored by this controller.
            get => deviceSetManager.UseSimulators;
            set => deviceSetManager.UseSimulators = value;
        }

        public bool SimulatorConstantPower
        {
            get => deviceSetManager.SimulatorConstantPower;
            set => deviceSetManager.SimulatorConstantPower = value;
        }

        public int SimulatorPower
        {
            get => deviceSetManager.SimulatorPower;
            // Values are clamped on write, so 2500 is stored as 2000 and -5 as 0.
            set => deviceSetManager.SimulatorPower = Mathf.Clamp(value, 0, 2000);
        }
        
        public void SetShowDebugViews(bool enable)
        {
            userSettingsManager.SaveLocalSettings(s => s.ShowDebugViews = enable);
        }
        
        public bool ExhibitionModeEnabled
        {
            get => AppSettingsData.ExhibitionMode;
            set
            {
                // The setter puts the value on the AppSettingsData returned by Load and then saves
                // it through the manager; UnrestrictedTeleportEnabled does the same.
                AppSettingsData.ExhibitionMode = value;
                appSettingsManager.Save(s => s.ExhibitionMode = value);
            }
        }

        public bool UnrestrictedTeleportEnabled
        {
            get => AppSettingsData.UnrestrictedTeleport;
            set {
                AppSettingsData.UnrestrictedTeleport = value;
                appSettingsManager.Save(s => s.UnrestrictedTeleport = value);
            }
        }

        public bool ShowAdvancedDevOptions => featureFlagManager.ShowAdvancedDevOptions();

        public void UpdateOvertakingDistance(int index)
        {
            // The index is used directly as a position in OvertakingDistances, so the caller must
            // pass a position from GetOvertakingDistanceItems.
            var distance = UserSettingsDataRemote.OvertakingDistances[index];
            userSettingsManager.SaveRemoteSettingsIf(s =>
            {
                if(distance == s.OvertakingDistance) return false;
                s.OvertakingDistance = distance;
                return true;
            });
        }

        public void UpdatePerformanceTestMode(int index)
        {
            // The index is cast to the enum. This matches GetPerformanceTestModeItems only while
            // the enum's values run 0, 1, 2 and so on in order.
            var mode = (PerformanceTestMode)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(mode == s.PerformanceTestMode) return false;
                s.PerformanceTestMode = mode;
                return true;
            });
        }

        public void UpdateVideoFps(int index)
        {
            // Index 0 is Default, 1 is Force 30 FPS and 2 is Force 60 FPS, per GetVideoFpsItems,
            // so VideoFpsPreference must use that numeric order.
            var preference = (VideoFpsPreference)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(preference == s.VideoFpsPreference) return false;
                s.VideoFpsPreference = preference;
                return true;
            });
        }

        public void UpdateMaxVideoGeneration(int index)
        {
            // The index is stored as the generation itself: index 0, the Default item, stores 0,
            // while index 2 stores generation 2.
            var generation = index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(generation == s.MaxVideoGeneration) return false;
                s.MaxVideoGeneration = generation;
                return true;
            });
        }

        public void UpdateTestRiderCount(int index)
        {
            // The test rider value setters look up the value at the index in the matching array,
            // so the index must come from the corresponding Get...Items list.
            var count = UserSettingsDataLocal.TestRiderCountValues[index];
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(count == s.TestRiderCount) return false;
                s.TestRiderCount = count;
                return true;
            });
        }

        public void UpdateTestRiderMode(int index)
        {
            // TestRiderMode and TestRidersMode are separate enums stored in separate fields, each
            // with its own item list.
            var mode = (TestRiderMode)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(mode == s.TestRiderMode) return false;
                s.TestRiderMode = mode;
                return true;
            });
        }

        public void UpdateTestRidersMode(int index)
        {
            var mode = (TestRidersMode)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(mode == s.TestRidersMode) return false;
                s.TestRidersMode = mode;
                return true;
            });
        }

        public void UpdateTestRiderPower(int index)
        {
            // Reads from SimulatorPowerValues yet stores into TestRiderPower;
            // GetTestRiderPowerItems and GetTestRiderPowerIndex use the same array.
            var power = UserSettingsDataLocal.SimulatorPowerValues[index];
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(power == s.TestRiderPower) return false;
                s.TestRiderPower = power;
                return true;
            });
        }

        public void UpdateTestRiderSpeed(int index)
        {
            var speed = UserSettingsDataLocal.TestRiderSpeedValues[index];
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(speed == s.TestRiderSpeed) return false;
                s.TestRiderSpeed = speed;
                return true;
            });
        }

        public void UpdateTestRiderGender(int index)
        {
            var gender = (TestRiderGender)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(gender == s.TestRiderGender) return false;
                s.TestRiderGender = gender;
                return true;
            });
        }

        public void UpdateTestRiderSpeedSource(int index)
        {
            var source = (TestRiderSpeedSource)index;
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(source == s.TestRiderSpeedSource) return false;
                s.TestRiderSpeedSource = source;
                return true;
            });
        }

        public void UpdateTestRiderCadence(int index)
        {
            var cadence = UserSettingsDataLocal.TestRiderCadenceValues[index];
            userSettingsManager.SaveLocalSettingsIf(s =>
            {
                if(cadence == s.TestRiderCadence) return false;
                s.TestRiderCadence = cadence;
                return true;
            });
        }

        public int GetTestRiderPowerIndex(int value)
        {
            // Reverse lookup for the pickers: a value not in the array selects position 0; the
            // three index helpers below behave the same way.
            var index = Array.IndexOf(UserSettingsDataLocal.SimulatorPowerValues, value);
            return index == -1 ? 0 : index;
        }

        public int GetTestRiderSpeedIndex(int value)
        {
            var index = Array.IndexOf(UserSettingsDataLocal.TestRiderSpeedValues, value);
            return index == -1 ? 0 : index;
        }

        public int GetTestRiderCadenceIndex(int value)
        {
            var index = Array.IndexOf(UserSettingsDataLocal.TestRiderCadenceValues, value);
            return index == -1 ? 0 : index;
        }

        public int GetTestRiderCountIndex(int value)
        {
            var index = Array.IndexOf(UserSettingsDataLocal.TestRiderCountValues, value);
            return index == -1 ? 0 : index;
        }
        
        /// <summary>
        /// Enum name lists follow the enums' numeric order, which the cast-based Update methods
        /// depend on for their index-to-value mapping.
        /// </summary>
        public List<string> GetPerformanceTestModeItems() => Enum.GetNames(typeof(PerformanceTestMode)).ToList();
        public List<string> GetVideoFpsItems() => new() { "Default", "Force 30 FPS", "Force 60 FPS" };
        /// <summary>
        /// Produces "Default", "1", "2", whose positions equal the generation that
        /// UpdateMaxVideoGeneration stores.
        /// </summary>
        public List<string> GetMaxVideoGenerationItems() => new List<string> { "Default" }.Concat(Enumerable.Range(1, 2).Select(g => g.ToString())).ToList();
        public List<string> GetTestRiderModeItems() => Enum.GetNames(typeof(TestRiderMode)).ToList();
        public List<string> GetTestRidersModeItems() => Enum.GetNames(typeof(TestRidersMode)).ToList();
        public List<string> GetTestRiderGenderItems() => Enum.GetNames(typeof(TestRiderGender)).ToList();
        public List<string> GetTestRiderSpeedSourceItems() => Enum.GetNames(typeof(TestRiderSpeedSource)).ToList();
        public List<string> GetTestRiderPowerItems() => UserSettingsDataLocal.SimulatorPowerValues.Select(v => v.ToString()).ToList();
        public List<string> GetTestRiderSpeedItems() => UserSettingsDataLocal.TestRiderSpeedValues.Select(v => v.ToString()).ToList();
        public List<string> GetTestRiderCadenceItems() => UserSettingsDataLocal.TestRiderCadenceValues.Select(v => v.ToString()).ToList();
        public List<string> GetTestRiderCountItems() => UserSettingsDataLocal.TestRiderCountValues.Select(v => v.ToString()).ToList();
        /// <summary>
        /// Each distance is labelled with a metre suffix, for example a stored 5 shows as "5 m".
        /// </summary>
        public List<string> GetOvertakingDistanceItems() => UserSettingsDataRemote.OvertakingDistances.Select(s => $"{s} m").ToList();
    }
}
