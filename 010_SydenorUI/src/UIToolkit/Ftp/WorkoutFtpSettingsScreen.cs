/*
 * An overlay screen for editing the rider's FTP, either typed in or auto-estimated, and body
 * weight. When a feature flag is on, it also edits an athlete id, a gender category and a birth
 * year. LoadViews copies the profile and local athlete settings into private fields, binds the
 * named UI elements, and registers change handlers that check each entry. A valid entry is written
 * back to its field; an invalid one shows an error label and styles the text field. Nothing is
 * stored until Close, which saves or resets the FTP and, only while the exhibition section is
 * shown, saves weight and athlete info. LoadViews relies on the services and gender options that
 * Awake resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Http.UrlProvider;
using RidersPortal = Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Ftp
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class WorkoutFtpSettingsScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Taken from the local clock when the screen object is created. It is the inclusive upper
        /// bound for birth year, and the error text shows it too.
        /// </summary>
        private readonly int maxBirthYear = DateTime.Now.Year;
        protected override bool ApplySafeRightOffset => true;
        
        private Button closeButton;
        private Button backgroundButton;
        
        private Toggle autoEstimateFtpToggle;
        private Label autoEstimateFtpValueLabel;
        private IntegerFieldContainer ftpValueFieldContainer;
        private Button ftpValueMinusButton;
        private Button ftpValuePlusButton;
        private Label ftpValueErrorLabel;
        /// <summary>
        /// Amount each click of the minus or plus button subtracts from or adds to the FTP field.
        /// </summary>
        private const int ModifyFtpStep = 5;
        private Label tryFtpLabel;

        private VisualElement exhibitionModeSection;

        private VisualElement athleteIdSection;
        private IntegerFieldContainer athleteIdValueFieldContainer;
        private Label athleteIdValueErrorLabel;
        /// <summary>
        /// Entries below this, or an empty field, fail the athlete id check, which sets
        /// athleteIdValue to -1.
        /// </summary>
        private const int MinAthleteId = 1;

        private IntegerFieldContainer weightValueFieldContainer;
        private Label weightUnitLabel;
        private Label weightValueErrorLabel;
        
        private VisualElement genderSection;
        private Button genderValueButton;

        private VisualElement birthYearSection;
        private IntegerFieldContainer birthYearValueFieldContainer;
        private Label birthYearValueErrorLabel;
        /// <summary>
        /// The fallback birth year when no athlete info is loaded.
        /// </summary>
        private int birthYearValue = 2000;
        private const int MinBirthYear = 1900;

        private Button powerAndHeartZoneSettigsButton;

        private IUserProfileManager userProfileManager;
        private IUserSettingsManager userSettingsManager;
        private IAppSettingsManager appSettingsManager;
        private IFeatureFlagManager featureFlagManager;
        private SydenorUrlProvider urlProvider;
        /// <summary>
        /// These value fields hold the last accepted edits. Close saves these, not the raw text in
        /// the inputs.
        /// </summary>
        private int ftpValue;
        private float weightValue;
        private UserGender genderValue;
        private int athleteIdValue;
        /// <summary>
        /// Maps each category to its upper-cased label. OpenGenderCategoryDropdown relies on Values
        /// and Keys enumerating in matching order, so a dropdown index selects both the label and
        /// its key.
        /// </summary>
        private Dictionary<UserGender, string> categoryDropdownOptions;

        /// <summary>
        /// Escape goes through Close, so leaving this way also saves the edits.
        /// </summary>
        public override void OnEscape()
        {
            Close();
        }
        
        protected override void LoadViews()
        {
            base.LoadViews();
            
            // The profile's FTP and weight are the starting values. Athlete info below can replace
            // the weight.
            var userProfile = userProfileManager.GetUser();
            ftpValue = userProfile.Ftp;
            weightValue = userProfile.Weight;

            // This one flag decides two things: whether stored athlete info is loaded, and whether
            // the athlete id, gender and birth year sections are shown.
            var categoryOfAthleteSelectionEnabled = featureFlagManager.GetBool(FeatureFlag.ValvoLiaFeaturesInAppController);

            var valvoLiaAthlete = userSettingsManager.GetLocalSettings()?.ValvoLiaAthleteInfo;
            // Without stored athlete info or the flag, athleteIdValue stays 0, genderValue keeps
            // its default and birthYearValue stays 2000.
            if (valvoLiaAthlete is not null && categoryOfAthleteSelectionEnabled)
            {
                // The id is stored as a string. A non-numeric id leaves athleteIdValue at 0.
                if (int.TryParse(valvoLiaAthlete.Id, out var cczAthleteId))
                {
                    athleteIdValue = cczAthleteId;
                }

                weightValue = (float)valvoLiaAthlete.WeightKg;
                genderValue = valvoLiaAthlete.Gender;
                birthYearValue = valvoLiaAthlete.BirthYear;
            }

            closeButton = root.AssertQ<Button>("CloseButton");
            backgroundButton = root.AssertQ<Button>("BackgroundButton");
            autoEstimateFtpToggle = root.AssertQ<Toggle>("AutoestimateFtpToggle");
            autoEstimateFtpValueLabel = root.AssertQ<Label>("AutoestimateFtpValueLabel");
            ftpValueFieldContainer = new IntegerFieldContainer(root.AssertQ("ModifyFtpFieldContainer"));
            ftpValueMinusButton = root.AssertQ<Button>("FtpValueMinusButton");
            ftpValuePlusButton = root.AssertQ<Button>("FtpValuePlusButton");
            ftpValueErrorLabel = root.AssertQ<Label>("FtpValueErrorLabel");
            tryFtpLabel = root.AssertQ<Label>("TryFtpLabel");
            exhibitionModeSection = root.AssertQ("ExhibitionModeSection");
            athleteIdSection = root.AssertQ("AthleteIdSection");
            athleteIdValueFieldContainer = new IntegerFieldContainer(root.AssertQ("AthleteIdValueFieldContainer"));
            athleteIdValueErrorLabel = root.AssertQ<Label>("AthleteIdValueErrorLabel");
            weightValueFieldContainer = new IntegerFieldContainer(root.AssertQ("WeightValueFieldContainer"));
            weightUnitLabel = root.AssertQ<Label>("WeightUnitLabel");
            weightValueErrorLabel = root.AssertQ<Label>("WeightValueErrorLabel");
            genderSection = root.AssertQ("GenderSection");
            genderValueButton = root.AssertQ<Button>("GenderValueButton");
            birthYearSection = root.AssertQ("BirthYearSection");
            birthYearValueFieldContainer = new IntegerFieldContainer(root.AssertQ("BirthYearValueFieldContainer"));
            birthYearValueErrorLabel = root.AssertQ<Label>("BirthYearValueErrorLabel");
            powerAndHeartZoneSettigsButton = root.AssertQ<Button>("PowerAndHeartZoneSettingsButton");

            closeButton.Clicked(Close);
            backgroundButton.Clicked(Close);
            // Auto mode shows the estimated value and hides the manual FTP controls. In manual
            // mode the error label appears only when the field value is out of range; an empty
            // field counts as 0 through GetValueOrDefault.
            autoEstimateFtpToggle.Toggled(enabled =>
            {
                autoEstimateFtpValueLabel.SetDisplay(enabled);
                ftpValueFieldContainer.SetDisplay(!enabled);
                ftpValueMinusButton.SetDisplay(!enabled);
                ftpValuePlusButton.SetDisplay(!enabled);
                ftpValueErrorLabel.SetDisplay(!enabled && !UserConstants.MmdFtp.IsValid(ftpValueFieldContainer.Value.GetValueOrDefault()));
            });
            autoEstimateFtpToggle.value = userProfile.HasAutoEstimatedFtpSet;
            // The estimate is fetched without blocking, and the label text is filled in once the
            // task completes.
            SetAutoEstimateFtp().AsyncCall();
            
            // An invalid entry leaves ftpValue unchanged, so Close saves the last valid FTP rather
            // than the bad text.
            ftpValueFieldContainer.OnChanged = val =>
            {
                if (val is not null && UserConstants.MmdFtp.IsValid(val.Value))
                {
                    ftpValueErrorLabel.SetDisplay(false);
                    ftpValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", false);
                    ftpValue = val.Value;
                }
                else
                {
                    ftpValueErrorLabel.SetDisplay(true);
                    ftpValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", true);
                }
            };
            // The handler is registered before this assignment, so the initial value goes through
            // the same field setter as later edits.
            ftpValueFieldContainer.Value = ftpValue;
            // For example, 200 becomes 195 or 205. With an empty field, the lifted int? arithmetic
            // keeps the value null.
            ftpValueMinusButton.Clicked(() => ftpValueFieldContainer.Value -= ModifyFtpStep);
            ftpValuePlusButton.Clicked(() => ftpValueFieldContainer.Value += ModifyFtpStep);
            ftpValueErrorLabel.text = I18n.Get("FtpOutOfRangeLabel", UserConstants.MmdFtp.Min, UserConstants.MmdFtp.Max);
            
            // Sends an analytics event, then opens the ftp-test workout collection through the
            // deep-link resolver.
            tryFtpLabel.Clicked(() =>
            {
                "workout-detail/ftp-panel".Fire("try-ftp-tests");
                AddressRedirectionDeeplinkResolver.GoToCollectionDetail("ftp-test", "Workout").AsyncCall();
            });
            
            // The section shows only when the loaded app settings report exhibition mode; a
            // missing manager or settings counts as off. TrySaveExhibitionOnClose checks this same
            // visibility before it saves anything.
            exhibitionModeSection.SetDisplay(appSettingsManager?.Load()?.ExhibitionMode ?? false);
            athleteIdSection.SetDisplay(categoryOfAthleteSelectionEnabled);
            // Unlike the other fields, an invalid athlete id overwrites athleteIdValue with -1. If
            // the athlete info is saved, "-1" is the id that gets written.
            athleteIdValueFieldContainer.OnChanged = val =>
            {
                if (val.HasValue && val >= MinAthleteId)
                {
                    athleteIdValueErrorLabel.SetDisplay(false);
                    athleteIdValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", false);
                    athleteIdValue = val.Value;
                }
                else
                {
                    athleteIdValueErrorLabel.SetDisplay(true);
                    athleteIdValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", true);
                    athleteIdValue = -1;
                }
            };
            athleteIdValueFieldContainer.Value = athleteIdValue;
            athleteIdValueErrorLabel.text = I18n.Get("AthleteIdErrorLabel", MinAthleteId);

            // The field holds whole numbers in the user's unit. Each entry is converted to
            // kilograms and checked against the metric range, so weightValue is always kept in
            // kilograms and may be fractional for pound input.
            weightValueFieldContainer.OnChanged = val =>
            {
                var weightInKg = val is null ? null : (float?)GetWeightInKilograms(val.Value);
                if (weightInKg is not null && UserConstants.MmdWeight.IsValid(weightInKg.Value, UnitSystem.Metric))
                {
                    weightValueErrorLabel.SetDisplay(false);
                    weightValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", false);
                    weightValue = weightInKg.Value;
                }
                else
                {
                    weightValueErrorLabel.SetDisplay(true);
                    weightValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", true);
                }
            };
            // Metric display truncates: 72.8 kg shows as 72. Setting the value without
            // notification keeps weightValue at its unrounded kilograms.
            weightValueFieldContainer.SetValueWithoutNotify(GetWeightInUserUnitSystem(weightValue, roundToTop: false));
            weightUnitLabel.text = UnitSystem == UnitSystem.Metric ? "KG" : "LB";
            // The minimum is rounded up and the maximum down, so in pounds both numbers shown in
            // the message convert back into the valid kilogram range.
            weightValueErrorLabel.text = I18n.Other.Get("userProfileWeightErrorMessageFormat", GetWeightInUserUnitSystem(UserConstants.MmdWeight.Min, roundToTop: true), GetWeightInUserUnitSystem(UserConstants.MmdWeight.Max, roundToTop: false));
            weightValueErrorLabel.SetDisplay(false);
            
            genderSection.SetDisplay(categoryOfAthleteSelectionEnabled);
            genderValueButton.Clicked(OpenGenderCategoryDropdown);
            genderValueButton.text = categoryDropdownOptions[genderValue];
            
            birthYearSection.SetDisplay(categoryOfAthleteSelectionEnabled);
            birthYearValueFieldContainer.OnChanged = val =>
            {
                // maxBirthYear is inclusive. If the current year were 2025, entries from 1900 to
                // 2025 would pass.
                if (val is not null && val >= MinBirthYear && val <= maxBirthYear)
                {
                    birthYearValueErrorLabel.SetDisplay(false);
                    birthYearValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", false);
                    birthYearValue = val.Value;
                }
                else
                {
                    birthYearValueErrorLabel.SetDisplay(true);
                    birthYearValueFieldContainer.Root.AssertQ<TextField>().EnableInClassList("textFieldError", true);
                }
            };
            // The birth year is either the athlete info's year or the 2000 fallback.
            birthYearValueFieldContainer.Value = birthYearValue;
            birthYearValueErrorLabel.text = I18n.Get("BirthYearErrorLabel", MinBirthYear, maxBirthYear);

            // Opens the zones settings page in an external browser where the app config allows
            // one. Otherwise it shows the same URL as a QR code in a dialog.
            powerAndHeartZoneSettigsButton.Clicked(() =>
            {
                var url = urlProvider.GetPublicUrl(RidersPortal.RidersPortalAuthUrl.ZonesSettings.ToPublic());
                if (AppConfig.CanUseExternalBrowser)
                {
                    UIUtils.OpenUrl(url);
                }
                else
                {
                    var qrDialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(url.ToString(), I18n.Get("WorkoutSettingsPowerZoneSettings")));
                    ShowDialog(qrDialog);
                }
            });
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Several Down and Up calls list more than one target, covering sections that
            // LoadViews may hide depending on the flag.
            closeButton.Navigation(navigation)
                .Down(autoEstimateFtpToggle);
            autoEstimateFtpToggle.Navigation(navigation)
                .Up(closeButton)
                .Right(ftpValueMinusButton)
                .Down(athleteIdValueFieldContainer, weightValueFieldContainer, powerAndHeartZoneSettigsButton);
            ftpValueMinusButton.Navigation(navigation)
                .Left(autoEstimateFtpToggle)
                .Right(ftpValuePlusButton)
                .Up(closeButton)
                .Down(athleteIdValueFieldContainer, weightValueFieldContainer, powerAndHeartZoneSettigsButton);
            ftpValuePlusButton.Navigation(navigation)
                .Left(ftpValueMinusButton)
                .Up(closeButton)
                .Down(athleteIdValueFieldContainer, weightValueFieldContainer, powerAndHeartZoneSettigsButton);
            ftpValueFieldContainer.Root.Navigation(navigation)
                .Up(closeButton)
                .Down(athleteIdValueFieldContainer, weightValueFieldContainer, powerAndHeartZoneSettigsButton)
                .Right(ftpValueMinusButton);
            athleteIdValueFieldContainer.Root.Navigation(navigation)
                .Up(autoEstimateFtpToggle)
                .Down(weightValueFieldContainer, powerAndHeartZoneSettigsButton);
            weightValueFieldContainer.Root.Navigation(navigation)
                .Up(athleteIdValueFieldContainer, autoEstimateFtpToggle)
                .Down(genderValueButton, powerAndHeartZoneSettigsButton);
            genderValueButton.Navigation(navigation)
                .Up(weightValueFieldContainer)
                .Down(birthYearValueFieldContainer);
            birthYearValueFieldContainer.Root.Navigation(navigation)
                .Up(genderValueButton)
                .Down(powerAndHeartZoneSettigsButton);
            powerAndHeartZoneSettigsButton.Navigation(navigation)
                .Up(birthYearValueFieldContainer, weightValueFieldContainer, autoEstimateFtpToggle)
                .Down(closeButton);
            // Focus starts on the close button.
            navigation.Default = closeButton;
        }
        
        /// <summary>
        /// Marks the screen as an overlay, builds the translated gender options and resolves
        /// services from the IoC container. The app settings manager is resolved by its concrete
        /// type.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            categoryDropdownOptions = new Dictionary<UserGender, string>
            {
                {UserGender.Male, I18n.Get("GenderMale").ToUpper()},
                {UserGender.Female, I18n.Get("GenderFemale").ToUpper()}
            };
            userProfileManager = IoC.Get<IUserProfileManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
            appSettingsManager = IoC.Get<AppSettingsManager>();
            featureFlagManager = IoC.Get<IFeatureFlagManager>();
            urlProvider = IoC.Get<SydenorUrlProvider>();
        }

        /// <summary>
        /// The base close runs before any saving. In manual mode the last valid ftpValue is saved
        /// through SaveIf; in auto mode the user's FTP is reset without waiting for the result.
        /// </summary>
        public override void Close()
        {
            base.Close();
            
            if (!autoEstimateFtpToggle.value)
            {
                userProfileManager.SaveIf(u =>
                {
                    u.WithFtp(ftpValue);
                    return u.Done();
                });
            }
            else
            {
                userProfileManager.ResetUserFtpAsync().AsyncCall();
            }

            TrySaveExhibitionOnClose();
        }
        
        /// <summary>
        /// Weight edits are saved only while the exhibition section is displayed; otherwise they
        /// are dropped. Athlete info is replaced only when the flag is on and local settings exist.
        /// It is built from the current fields, so an id that was never parsed is saved as "0".
        /// </summary>
        private void TrySaveExhibitionOnClose()
        {
            if (exhibitionModeSection.GetDisplay() == false)
            {
                return;
            }
            
            userProfileManager.SaveIf(u =>
            {
                u.WithWeight(weightValue);
                return u.Done();
            });
            
            if (featureFlagManager.GetBool(FeatureFlag.ValvoLiaFeaturesInAppController) == false)
            {
                return;
            }
            
            if (userSettingsManager.GetLocalSettings() is null)
            {
                return;
            }
            
            userSettingsManager.SaveLocalSettings(s => 
                s.ValvoLiaAthleteInfo = new ValvoLiaAthlete
                {
                    Id = athleteIdValue.ToString(),
                    WeightKg = weightValue,
                    BirthYear = birthYearValue,
                    Gender = genderValue
                });
        }

        private async Task SetAutoEstimateFtp()
        {
            // The awaited estimate is shown through its ToString text.
            autoEstimateFtpValueLabel.text = (await userProfileManager.GetEstimatedUserFtpAsync()).ToString();
        }

        /// <summary>
        /// The dropdown always opens with index 0 selected, whatever genderValue currently holds.
        /// Choosing index i sets both the button label and genderValue from position i of the
        /// dictionary. The "toggled" class stays on the button while the dropdown is open and is
        /// cleared by the close callback.
        /// </summary>
        private void OpenGenderCategoryDropdown()
        {
            var selectedIndex = 0;
            var dropdown = new DropdownList(genderValueButton, categoryDropdownOptions.Values, selectedIndex, 240, "gender-category-selection");
            dropdown.OnSelect += i =>
            {
                genderValueButton.text = categoryDropdownOptions.Values.ElementAt(i);
                genderValue = categoryDropdownOptions.Keys.ElementAt(i);
            };
            ShowDropdown(dropdown, () =>
            {
                genderValueButton.EnableInClassList("toggled", false);
            });
            genderValueButton.EnableInClassList("toggled", true);
        }
        
        /// <summary>
        /// Metric values are truncated by the int cast. Otherwise kilograms are converted to pounds
        /// and rounded up or down: 70 kg is about 154.3 lb, giving 155 with roundToTop and 154
        /// without.
        /// </summary>
        private int GetWeightInUserUnitSystem(double weightInKg, bool roundToTop)
        {
            if (UnitSystem == UnitSystem.Metric)
            {
                return (int) weightInKg;
            }

            return roundToTop
                ? (int) Math.Ceiling(UnitConverter.ConvertMass(weightInKg, Unit.Kilogram, Unit.Pound))
                : (int) Math.Floor(UnitConverter.ConvertMass(weightInKg, Unit.Kilogram, Unit.Pound));
        }
        
        /// <summary>
        /// Performs the reverse of GetWeightInUserUnitSystem without rounding. Metric input passes
        /// through; pounds are converted, so 154 lb becomes about 69.85 kg.
        /// </summary>
        private float GetWeightInKilograms(float weightInUserUnit)
        {
            if (UnitSystem == UnitSystem.Metric)
            {
                return weightInUserUnit;
            }

            return (float) UnitConverter.ConvertMass(weightInUserUnit, Unit.Pound, Unit.Kilogram);
        }
    }
}
