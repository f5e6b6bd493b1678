/*
 * Shows the general settings page: it binds named UI Toolkit controls to a SettingsController and
 * hides rows that do not apply. The constructor looks up every control once. Init then calls
 * base.Init, fills the controls through SetItemValues and wires each control to a controller
 * update call, so that order is required. SetItemValues uses SetValueWithoutNotify, so refreshing
 * the controls never sends values back to the controller. Set is for the in-ride settings view: it
 * hides most rows and collapses any section left with no visible entries.
 */
using System;
using System.IO;
using System.Linq;
using Sydenor.Backend.Common.ScreenSystem;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Settings
{
    /// <summary>
    /// Each toggle or button sends its change straight to the controller. The controls only reflect
    /// stored values and keep no settings of their own.
    /// </summary>
    public class GeneralSection : SettingsSection
    {
        /// <summary>
        /// Each control is kept from the constructor, so handlers and SetItemValues reuse these
        /// references instead of querying the tree again.
        /// </summary>
        readonly Button rideScreenCustomizationButton;
        readonly Button workoutScreenCustomizationButton;
        readonly Button menuScaleButton;
        readonly Toggle soundsToggle;
        readonly Button languageButton;
        readonly Button downloadsButton;
        readonly Label downloadsValueLabel;
        readonly Toggle panoramaToggle;
        readonly Toggle rideNextToggle;
        readonly Toggle enableWarmupCooldownToggle;
        readonly Toggle wifiSensorToggle;
        readonly Toggle onScreenVirtualShiftingToggle;
        readonly VisualElement onScreenVirtualShiftingElement;
        readonly Toggle autoSnapshotsToggle;
        readonly Toggle saveWarmupCooldownToggle;
        readonly Toggle rpeToggle;
        readonly Button moreSettingsButton;
        readonly Toggle appleHealthToggle;
        readonly Button resetButton;
        readonly Button activityBackupsButton;
        
        /// <summary>
        /// Every lookup goes through AssertQ by element name, so the layout must contain each of
        /// these names for the section to be built.
        /// </summary>
        public GeneralSection(VisualElement root) : base(root)
        {
            rideScreenCustomizationButton = root.AssertQ<Button>("RideScreenCustomizationButton");
            workoutScreenCustomizationButton = root.AssertQ<Button>("WorkoutScreenCustomizationButton");
            menuScaleButton = root.AssertQ<Button>("MenuScaleButton");
            soundsToggle = root.AssertQ<Toggle>("SoundsToggle");
            languageButton = root.AssertQ<Button>("LanguageButton");
            downloadsButton = root.AssertQ<Button>("DownloadsButton");
            downloadsValueLabel = root.AssertQ<Label>("DownloadsValue");
            panoramaToggle = root.AssertQ<Toggle>("PanoramaToggle");
            rideNextToggle = root.AssertQ<Toggle>("RideNextToggle");
            enableWarmupCooldownToggle = root.AssertQ<Toggle>("EnableWarmupCooldownToggle");
            wifiSensorToggle = root.AssertQ<Toggle>("EnableWifiSensorToggle");
            onScreenVirtualShiftingToggle = root.AssertQ<Toggle>("OnScreenVirtualShiftingToggle");    
            onScreenVirtualShiftingElement = root.AssertQ("OnScreenVirtualShifting");
            autoSnapshotsToggle = root.AssertQ<Toggle>("AutoSnapshotsToggle");
            saveWarmupCooldownToggle = root.AssertQ<Toggle>("SaveWarmupCooldownToggle");
            rpeToggle = root.AssertQ<Toggle>("RPEToggle");
            moreSettingsButton = root.AssertQ<Button>("MoreSettingsButton");
            appleHealthToggle = root.AssertQ<Toggle>("AppleHealthToggle");
            resetButton = root.AssertQ<Button>("ResetSettingsButton");
            activityBackupsButton = root.AssertQ<Button>("ActivityBackupsButton");
        }

        public override void Init(SettingsController controller)
        {
            // SetItemValues reads controller, so base.Init has to come first.
            base.Init(controller);

            // Values are filled before any callback is registered. Together with
            // SetValueWithoutNotify, this keeps the initial fill from triggering controller
            // updates.
            SetItemValues();

            // Interface
            rideScreenCustomizationButton.Clicked(() => {
                // Both customization buttons pass a null second argument. They differ only in the
                // screen class and variant they open.
                RouteTrainingScreen.OpenCustomizeScreen(RideScreenVariant.Route, null);
            });
            workoutScreenCustomizationButton.Clicked(() => {
                WorkoutTrainingScreen.OpenCustomizeScreen(RideScreenVariant.Workout, null);
            });
            menuScaleButton.Clicked(() => OpenMenuScaleDropdown(menuScaleButton));
            // Each toggle handler forwards evt.newValue unchanged to the matching controller
            // update.
            soundsToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateSoundsEnabled(evt.newValue);
            });
            // Language
            languageButton.Clicked(() => OpenLanguageDropdown(languageButton));
            // Downloads
            downloadsButton.Clicked(OpenFolderSelectionScreen);
            // Photo Customization
            panoramaToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateAllowPanorama(evt.newValue);
            });
            // Activity
            rideNextToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateRideNextEnabled(evt.newValue);
            });
            enableWarmupCooldownToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateWarmupCooldownEnabled(evt.newValue);
            });
            // Sensors
            wifiSensorToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateWifiSensorEnabled(evt.newValue);
            });
            onScreenVirtualShiftingToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateOnScreenVirtualShiftingEnabled(evt.newValue);
            });
            // The on-screen virtual shifting row is visible only while the controller reports
            // virtual shifting as active. SetItemValues checks this again on every refresh.
            onScreenVirtualShiftingElement.SetDisplay(controller.IsVirtualShiftingActive);
            // Downloads stays hidden here if the controller disallows it. Set also hides it
            // unconditionally.
            if (!controller.CanShowDownloadsSettings)
            {
                Root.AssertQ("Downloads").SetDisplay(false);
            }
            autoSnapshotsToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateAutomaticSnapshotsEnabled(evt.newValue);
            });
            saveWarmupCooldownToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateSaveWarmupCooldown(evt.newValue);
            });
            // RPE
            rpeToggle.RegisterValueChangedCallback(evt => {
                controller.UpdateShowRpeSurvey(evt.newValue);
            });
            // Account Integrations
            if (controller.CanShowEnabledAppleHealth)
            {
                appleHealthToggle.RegisterValueChangedCallback(evt => {
                    controller.UpdateAppleHealthEnabled(evt.newValue);
                });
            }
            else
            {
                Root.AssertQ("AppleHealth").SetDisplay(false);
            }
            // The portal call is started with AsyncCall, so the click handler returns without
            // waiting for it.
            moreSettingsButton.Clicked(() =>
                controller.OpenRidersPortalUrl().AsyncCall()
            );
            resetButton.Clicked(controller.ShowResetSettingsToDefaultDialog);
            
            // When activity backups are not allowed, the button is hidden and gets no click
            // handler at all.
            var canShowActivityBackup = controller.AllowActivityBackupsScreen();
            activityBackupsButton.SetDisplay(canShowActivityBackup);
            if (canShowActivityBackup)
            {
                activityBackupsButton.Clicked(controller.ShowActivityBackupsScreen);
            }
        }

        /// <summary>
        /// Can be called again at any time to bring every control in line with the current
        /// settings. It mixes UserSettingsDataLocal, UserSettingsDataRemote and AppSettingsData,
        /// depending on where each value is stored.
        /// </summary>
        public void SetItemValues()
        {
            // Interface
            menuScaleButton.text = I18n.Get($"SettingsDesign3UIScale{controller.UserSettingsDataLocal.ScalingModifier}").ToUpper();                
            soundsToggle.SetValueWithoutNotify(controller.AppSettingsData.SoundsEnabled);
            // Language
            languageButton.text = controller.SupportedLanguagesLong[controller.GetIndexForLang(I18n.Instance.Lang)].ToUpper();
            languageButton.AssertQ("Flag").style.backgroundImage =
                new StyleBackground(Resources.Load<Sprite>(
                    controller.SupportedLanguagesFlags[
                        Array.IndexOf(SettingsController.SupportedLanguages, I18n.Instance.Lang)]));
            // Downloads
            downloadsValueLabel.text = controller.UserSettingsDataLocal.DownloadsFolder;
            // Photo Customization
            panoramaToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.AllowPanorama);                
            // Activity
            rideNextToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.RideNextEnabled);
            // Warmup/cooldown, Ride Next, panorama, save-warmup and RPE come from the remote
            // settings. Sensors, snapshots, downloads and scaling come from the local settings.
            enableWarmupCooldownToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.WarmupCooldownEnabled);
            // Sensors
            wifiSensorToggle.SetValueWithoutNotify(controller.UserSettingsDataLocal.WifiSensorEnabled);
            onScreenVirtualShiftingToggle.SetValueWithoutNotify(controller.UserSettingsDataLocal.OnScreenVirtualShiftingEnabled);
            onScreenVirtualShiftingElement.SetDisplay(controller.IsVirtualShiftingActive);
            autoSnapshotsToggle.SetValueWithoutNotify(controller.UserSettingsDataLocal.AutomaticSnapshotsEnabled);
            saveWarmupCooldownToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.SaveWarmupAndCooldownActivity);
            // RPE
            rpeToggle.SetValueWithoutNotify(controller.UserSettingsDataRemote.ShowPerceivedEffortSurvey);
            // Account Integrations

            appleHealthToggle.SetValueWithoutNotify(controller.CanShowEnabledAppleHealth &&
                                                    controller.UserSettingsDataLocal
                                                        .AppleHealthIntegrationEnabled);
        }

        /// <summary>
        /// Hides unsupported settings for this particular ride.
        /// </summary>
        public void Set(TrainingScreenSettings settings)
        {
            // Rows are hidden before the section checks below, because those checks read each
            // child's current display state.
            Root.AssertQ("InterfaceSection").SetDisplay(false);
            Root.AssertQ("Language").SetDisplay(false);
            Root.AssertQ("Downloads").SetDisplay(false);
            Root.AssertQ("SaveWarmupCooldown").SetDisplay(false);
            Root.AssertQ("EnableWarmupCooldown").SetDisplay(false);
            moreSettingsButton.SetDisplay(false);
            resetButton.SetDisplay(false);
            Root.AssertQ("AppleHealth").SetDisplay(false);
            // Ride Next stays visible only for a classic ride.
            Root.AssertQ("RideNext").SetDisplay(settings.IsClassicRide());
            Root.AssertQ("EnableWifiSensor").SetDisplay(false);
            Root.AssertQ("RPE").SetDisplay(false);
            var supportsPanorama = settings.IsVideoRoute;
            // Panorama needs a video route, no workout and no focus mode. For example, a video
            // route with FocusMode on hides it, and so does a workout on a video route.
            Root.AssertQ("Panorama").SetDisplay(!settings.IsWorkout() && supportsPanorama && !settings.FocusMode);
            var features = Root.AssertQ("FeaturesSection");
            // Label children are ignored. A section whose only visible child is its Label is
            // hidden; one with any other visible child stays shown.
            features.SetDisplay(features.Children().Any(c => !(c is Label) && c.GetDisplay()));
            // Auto snapshots ignores the workout check that panorama uses. A video route without
            // focus mode shows it even during a workout.
            Root.AssertQ("AutoSnapshots").SetDisplay(supportsPanorama && !settings.FocusMode);
            var activity = Root.AssertQ("ActivitySection");
            // Same rule as the features section: hidden when nothing but a Label remains visible.
            activity.SetDisplay(activity.Children().Any(c => !(c is Label) && c.GetDisplay()));
        }

        /// <summary>
        /// Maps each row container to the SettingsType used for its hover hint. The three action
        /// buttons have no specific type, so they use Unknown.
        /// </summary>
        protected override void InitOnHoverHints()
        {
            OnItemHover(Root.AssertQ("RideScreen"), SettingsType.RideScreenCustomization);
            OnItemHover(Root.AssertQ("WorkoutScreen"), SettingsType.WorkoutScreenCustomization);
            OnItemHover(Root.AssertQ("MenuScale"), SettingsType.MenuUiScale);
            OnItemHover(Root.AssertQ("Sounds"), SettingsType.Sounds);
            OnItemHover(Root.AssertQ("Language"), SettingsType.Language);
            OnItemHover(Root.AssertQ("Downloads"), SettingsType.Downloads);
            OnItemHover(Root.AssertQ("Panorama"), SettingsType.Panorama);
            OnItemHover(Root.AssertQ("RideNext"), SettingsType.RideNext);
            OnItemHover(Root.AssertQ("EnableWarmupCooldown"), SettingsType.EnableWarmupCooldown);
            OnItemHover(Root.AssertQ("EnableWifiSensor"), SettingsType.EnableWifiSensor);
            OnItemHover(Root.AssertQ("OnScreenVirtualShifting"), SettingsType.OnScreenVirtualShifting);
            OnItemHover(Root.AssertQ("AutoSnapshots"), SettingsType.AutoSnapshots);
            OnItemHover(Root.AssertQ("SaveWarmupCooldown"), SettingsType.SaveWarmupCooldown);
            OnItemHover(Root.AssertQ("RPE"), SettingsType.ShowPerceivedEffortSurvey);
            OnItemHover(Root.AssertQ("AppleHealth"), SettingsType.AppleHealth);
            OnItemHover(moreSettingsButton, SettingsType.Unknown);
            OnItemHover(activityBackupsButton, SettingsType.Unknown);
            OnItemHover(resetButton, SettingsType.Unknown);
        }

        void OpenMenuScaleDropdown(Button button)
        {
            // Options follow the enum's declaration order, and the selected index is the numeric
            // value of the current modifier. These line up only while the enum values run 0, 1, 2…
            // in declaration order. The last lambda re-reads the setting to relabel the button
            // after a choice.
            ShowDropdown(button, Enum.GetNames(typeof(ScalingModifier)).Select(x => I18n.Get("SettingsDesign3UIScale" + x)).ToList(), (int)controller.UserSettingsDataLocal.ScalingModifier,
                i => controller.UpdateMenuScale(i), _ => I18n.Get($"SettingsDesign3UIScale{controller.UserSettingsDataLocal.ScalingModifier}").ToUpper(), "menu-scale");
        }

        void OpenLanguageDropdown(Button button)
        {
            // The chosen index goes to ShowUpdateLanguageDialog rather than applying the language
            // directly. The button label is rebuilt from the language that is current afterwards.
            ShowDropdown(button, controller.SupportedLanguagesLong, controller.SupportedLanguagesFlags, controller.GetIndexForLang(I18n.Instance.Lang),
                i => controller.ShowUpdateLanguageDialog(i), _ => controller.SupportedLanguagesLong[controller.GetIndexForLang(I18n.Instance.Lang)].ToUpper(), "language-selection");
        }

        void OpenFolderSelectionScreen()
        {
            // The screen is pushed before the file browser opens, and every exit path pops it: the
            // callback, the permission failure and any other exception.
            var screen = UitkScreensManager.Instance.InstantiateScreen<FolderSelectionScreen>();
            Screens.Push(screen);
            try
            {
                // The try covers only the ShowFileBrowser call itself. If the callback runs later,
                // exceptions thrown inside it are not caught here.
                screen.ShowFileBrowser(folderPath =>
                {
                    // An empty path or a folder that does not exist leaves the setting and label
                    // unchanged, but the screen is still popped.
                    if (!folderPath.IsNullOrEmpty() && Directory.Exists(folderPath))
                    {
                        controller.UpdateDownloadsFolder(folderPath);
                        downloadsValueLabel.text = folderPath;
                    }
                    Screens.Pop(screen);
                });
            }
            catch (UnauthorizedAccessException)
            {
                // On a permission failure, the screen is popped first. The explanatory dialog
                // appears only when a ParentScreen exists to host it.
                Screens.Pop(screen);
                // Default theme toolkit dialog
                if (ParentScreen != null)
                {
                    var dialog = new SimpleUitkDialog(I18n.Get("SettingsDownloadsPermissionRequiredDialogTitle"), 
                        I18n.Get("SettingsDownloadsPermissionRequiredDialogMessage"),
                        new SimpleUitkDialog.ButtonDefinition(
                            SimpleUitkDialog.ButtonStyle.Default, I18n.General.Get("okButton")
                        ));
                    ParentScreen.ShowDialog(dialog, true);   
                }
            }
            catch (Exception )
            {
                // Any other failure just closes the selection screen, without a message and
                // without changing the downloads folder.
                Screens.Pop(screen);
            }
        }
    }
    
}
