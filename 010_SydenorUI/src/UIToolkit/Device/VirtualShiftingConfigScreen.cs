/*
 * Shows an overlay screen where the rider chooses a virtual shifting style, a gear range preset
 * and whether on-screen shifting is enabled. Awake resolves the services, and LoadViews queries
 * and wires the elements. LoadViews and the two message handlers then reuse the same refresh
 * methods to keep the rows in step with device connections and race state. The style choice goes
 * to the shift input resolver, while the range and the on-screen flag go to local user settings; a
 * range change also updates the virtual gear manager and rebuilds the bike device set's shifting.
 * Highlighting an option in either dropdown fills one shared hint panel, and HideHint is passed to
 * ShowDropdown with each list.
 */
using System;
using System.Linq;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Message;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Dropdown;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using Sydenor.UI.Common.Dialog.QR;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Device
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    /// <summary>
    /// Virtual shifting preset (style) and gear range (lineup) selection dialog.
    /// </summary>
    public class VirtualShiftingConfigScreen : UitkScreen, IScaling<DashboardScaling>,
        Caliburn.Micro.IHandle<DeviceConnectionStatusChangedMessage>,
        Caliburn.Micro.IHandle<TrainingStateChangedMessage>
    {
        public override string AnalyticName => "virtual-shifting-config";
        /// <summary>
        /// The order the style in the dropdown shows them in, for multi-shifter setups.
        /// </summary>
        private static readonly ShiftStyle[] MultiShifterStyleOptions =
        {
            ShiftStyle.SequentialMulti,
            ShiftStyle.ShimanoA,
            ShiftStyle.ShimanoB,
            ShiftStyle.SramMulti
        };
        /// <summary>
        /// The order the style in the dropdown shows them in, for a single shifter setup.
        /// </summary>
        private static readonly ShiftStyle[] SingleShifterStyleOptions =
        {
            ShiftStyle.SequentialMulti,
            ShiftStyle.SramMulti
        };
        /// <summary>
        /// The order the gear range presets are listed in within the dropdown.
        /// </summary>
        private static readonly GearRangePreset[] RangeOptions =
        {
            GearRangePreset.MixedTerrain,
            GearRangePreset.Flat,
            GearRangePreset.AllArounder,
            GearRangePreset.Climbing
        };

        /// <summary>
        /// Resources path of the picture shown in the style hint for multi-shifter setups; it is
        /// loaded on first use and cached in dualShifterImage.
        /// </summary>
        private const string DualShifterImagePath = "Images/Design3/dual-shifter";
        /// <summary>
        /// Added to a row's text element by RefreshAvailability and RefreshRangeLock so the row
        /// looks disabled, and removed again when the row becomes usable.
        /// </summary>
        private const string RowTextDisabledUssClass = "row-text--disabled";
        private Texture2D dualShifterImage;

        /// <summary>
        /// Resolved once in Awake; LoadViews already reads them through the refresh calls, so Awake
        /// has to run first.
        /// </summary>
        private IShiftInputResolver shiftInputResolver;
        private IVirtualGearManager virtualGearManager;
        private IGearSetProvider gearSetProvider;
        private IUserSettingsManager userSettingsManager;
        private DeviceSetManager deviceSetManager;
        private TrainingManager trainingManager;

        /// <summary>
        /// These stay null until LoadViews has run, which is why both message handlers check for
        /// null before refreshing.
        /// </summary>
        private Button moreInfoButton;
        private Button closeButton;
        private Button styleButton;
        private VisualElement styleText;
        private Button rangeButton;
        private VisualElement rangeText;
        private VisualElement rangeLockedHint;
        private VisualElement sequentialWarning;
        private Toggle onScreenToggle;
        private VisualElement hint;
        private Label hintTitle;
        private Image hintImage;
        private Label hintDescription;

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            shiftInputResolver = Caliburn.Micro.IoC.Get<IShiftInputResolver>();
            virtualGearManager = Caliburn.Micro.IoC.Get<IVirtualGearManager>();
            gearSetProvider = Caliburn.Micro.IoC.Get<IGearSetProvider>();
            userSettingsManager = Caliburn.Micro.IoC.Get<IUserSettingsManager>();
            deviceSetManager = Caliburn.Micro.IoC.Get<DeviceSetManager>();
            trainingManager = Caliburn.Micro.IoC.Get<TrainingManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            // Clicking the area outside the panel closes the screen, as the close button and
            // Escape do.
            root.AssertQ("ClickBackground").Clicked(Close);

            closeButton = root.AssertQ<Button>("CloseButton");
            closeButton.Clicked(Close);

            moreInfoButton = root.AssertQ<Button>("MoreInfo");
            moreInfoButton.Clicked(ShowMore, "more-info");

            var body = root.AssertQ("Body");

            var styleRow = body.AssertQ("Style");
            styleButton = styleRow.AssertQ<Button>();
            styleText = styleRow.AssertQ("Text");
            styleButton.Clicked(ShowStyleDropDown, "style-dropdown");

            var rangeRow = body.AssertQ("Range");
            rangeButton = rangeRow.AssertQ<Button>();
            rangeText = rangeRow.AssertQ("Text");
            rangeButton.Clicked(ShowRangeDropDown, "range-dropdown");

            rangeLockedHint = body.AssertQ("RangeLockedHint");

            sequentialWarning = body.AssertQ("SequentialWarning");

            onScreenToggle = body.AssertQ("OnScreen").AssertQ<Toggle>();
            onScreenToggle.RegisterValueChangedCallback(evt => SetOnScreenEnabled(evt.newValue));

            hint = root.AssertQ("Hint");
            hintTitle = hint.AssertQ<Label>("Title");
            hintImage = hint.AssertQ<Image>("Image");
            hintDescription = hint.AssertQ<Label>("Description");
            // The hint panel only becomes visible when a dropdown option is highlighted.
            hint.SetDisplay(false);

            // The rows are refreshed once here for the current state; later changes come from the
            // message handlers and the setters.
            RefreshAvailability();
            RefreshStyleButton();
            RefreshRangeButton();

            // Setting the value without notification keeps the callback registered above from
            // firing, so opening the screen does not run SetOnScreenEnabled.
            onScreenToggle.SetValueWithoutNotify(userSettingsManager.GetLocalSettings().OnScreenVirtualShiftingEnabled);
        }

        /// <summary>
        /// The style dropdown is nothing to interact with when the bike has no controller remote connected: there are no shift inputs to drive it with, so none of the styles change anything.
        /// </summary>
        private void RefreshAvailability()
        {
            // The row counts as unavailable if either set is empty, so a remote that is configured
            // but currently disconnected also disables it.
            var unavailable = ConfiguredShiftInputs.IsEmpty || ConnectedShiftInputs.IsEmpty;
            styleButton.SetSoftEnabled(!unavailable);
            styleText.EnableInClassList(RowTextDisabledUssClass, unavailable);
            // Both rows are refreshed by this one call, so callers do not have to call
            // RefreshRangeLock separately.
            RefreshRangeLock();
        }

        /// <summary>
        /// The gear range setting cannot change mid-ride, so the row locks while a race is running.
        /// </summary>
        private void RefreshRangeLock()
        {
            // The same flag also shows the hint that explains why the range row is locked.
            var raceInProgress = trainingManager.IsRaceInProgress;
            rangeButton.SetSoftEnabled(!raceInProgress);
            rangeText.EnableInClassList(RowTextDisabledUssClass, raceInProgress);
            rangeLockedHint.SetDisplay(raceInProgress);
        }

        public override void OnEscape()
        {
            Close();
        }

        private void ShowStyleDropDown()
        {
            var options = AvailableStyleOptions();
            // IndexOf yields -1 when the preferred style is not in the offered list, for example
            // ShimanoA on a single-shifter setup, and that -1 is passed on as the current index.
            var currentIndex = Array.IndexOf(options, shiftInputResolver.PreferredStyle);

            // The labels are built in the same order as options, so the index given to OnSelect
            // and OnHighlight maps straight back to options[index]; the list is as wide as the
            // button.
            var list = new DropdownList(styleButton, options.Select(GetStyleLabel).ToList(), currentIndex, styleButton.resolvedStyle.width, "shifting-style-dropdown")
            {
                OnSelect = index => SetStyle(options[index]),
                OnHighlight = index => ShowHintStyle(options[index])
            };
            ShowDropdown(list, HideHint);
        }

        private ShiftStyle[] AvailableStyleOptions()
        {
            // The short list is used only when a controller is configured and it has no lower
            // shifters. With no configured inputs at all, the full multi-shifter list is offered.
            return HasConfiguredController && !HasLowerShifters
                ? SingleShifterStyleOptions
                : MultiShifterStyleOptions;
        }

        /// <summary>
        /// A missing bike device set falls back to the empty input set, so the checks that use
        /// these properties do not need their own null handling.
        /// </summary>
        private RemoteControlInputSet ConfiguredShiftInputs
            => deviceSetManager.BikeDeviceSet?.ConfiguredShiftInputs ?? RemoteControlInputSet.Empty;

        private RemoteControlInputSet ConnectedShiftInputs
            => deviceSetManager.BikeDeviceSet?.ConnectedShiftInputs ?? RemoteControlInputSet.Empty;

        private bool HasConfiguredController
            => !ConfiguredShiftInputs.IsEmpty;

        private bool HasLowerShifters
            => ShiftInputs.HasLowerShifters(ConfiguredShiftInputs);

        private void ShowRangeDropDown()
        {
            // The current index comes from the saved preset and is -1 when that preset is not one
            // of RangeOptions.
            var currentIndex = Array.IndexOf(RangeOptions, userSettingsManager.GetLocalSettings().GearRangePreset);

            var list = new DropdownList(rangeButton, RangeOptions.Select(GetRangeLabel).ToList(), currentIndex, rangeButton.resolvedStyle.width, "shifting-range-dropdown")
            {
                OnSelect = index => SetRange(RangeOptions[index]),
                OnHighlight = index => ShowHintRange(RangeOptions[index])
            };
            ShowDropdown(list, HideHint);
        }

        private void ShowHintStyle(ShiftStyle style)
        {
            hint.SetDisplay(true);
            hintTitle.text = GetStyleLabel(style).ToUpper();
            // This is false when no controller is configured, so the hint then uses the
            // single-shifter descriptions and shows no image.
            var multiShifter = HasConfiguredController && HasLowerShifters;
            hintImage.SetDisplay(multiShifter);

            if (multiShifter)
            {
                // The texture is loaded only once and reused on later highlights.
                dualShifterImage = dualShifterImage ?? Resources.Load<Texture2D>(DualShifterImagePath);
                hintImage.image = dualShifterImage;
            }

            hintDescription.text = GetStyleHintDescription(style, multiShifter);
        }

        private void ShowHintRange(GearRangePreset preset)
        {
            hint.SetDisplay(true);
            hintImage.SetDisplay(false);
            hintTitle.text = GetRangeLabel(preset).ToUpper();
            hintDescription.text = GetRangeHintDescription(preset);
        }

        private void HideHint()
        {
            hint.SetDisplay(false);
        }

        private void SetStyle(ShiftStyle style)
        {
            // The style is held by the resolver and not by local settings, and RefreshStyleButton
            // reads it back from there.
            shiftInputResolver.PreferredStyle = style;
            RefreshStyleButton();
        }

        private void SetRange(GearRangePreset preset)
        {
            // The callback returns false when the preset is already saved, to report that nothing
            // changed.
            userSettingsManager.SaveLocalSettingsIf(local =>
            {
                if (local.GearRangePreset == preset) return false;
                local.GearRangePreset = preset;
                return true;
            });
            // The preset is applied and the shifting is rebuilt even when the saved value did not
            // change.
            virtualGearManager.SetPreset(preset);
            deviceSetManager.BikeDeviceSet?.RebuildShifting();
            RefreshRangeButton();
            // The style row is refreshed as well, because its sequential warning depends on
            // whether the new preset's gear set has front shifting.
            RefreshStyleButton();
        }

        /// <summary>
        /// Called from the toggle's value-changed callback; it only stores the flag in local
        /// settings.
        /// </summary>
        private void SetOnScreenEnabled(bool enabled)
        {
            userSettingsManager.SaveLocalSettingsIf(local =>
            {
                if (local.OnScreenVirtualShiftingEnabled == enabled) return false;
                local.OnScreenVirtualShiftingEnabled = enabled;
                return true;
            });
        }

        private void RefreshStyleButton()
        {
            var style = shiftInputResolver.PreferredStyle;
            styleButton.text = GetStyleLabel(style).ToUpperInvariant();

            var preset = userSettingsManager.GetLocalSettings().GearRangePreset;
            var hasFrontShifting = gearSetProvider.Get(preset).HasFrontShifting;
            // The warning is shown only for SequentialMulti combined with a gear set that has
            // front shifting.
            sequentialWarning.SetDisplay(style == ShiftStyle.SequentialMulti && hasFrontShifting);
        }

        private void RefreshRangeButton()
        {
            rangeButton.text = GetRangeLabel(userSettingsManager.GetLocalSettings().GearRangePreset).ToUpperInvariant();
        }

        /// <summary>
        /// Any style not listed below falls back to its enum name.
        /// </summary>
        private static string GetStyleLabel(ShiftStyle style)
        {
            return style switch
            {
                ShiftStyle.SequentialMulti => I18n.Get("VirtualShiftingConfigStyleNameSequential"),
                ShiftStyle.ShimanoA => I18n.Get("VirtualShiftingConfigStyleNameShimanoA"),
                ShiftStyle.ShimanoB => I18n.Get("VirtualShiftingConfigStyleNameShimanoB"),
                ShiftStyle.SramMulti => I18n.Get("VirtualShiftingConfigStyleNameSram"),
                _ => style.ToString()
            };
        }

        /// <summary>
        /// The multi-shifter texts match the dual-shifter image shown in the hint. In the
        /// single-shifter branch, ShimanoA and ShimanoB map to empty text, since the single-shifter
        /// list does not offer them.
        /// </summary>
        private static string GetStyleHintDescription(ShiftStyle style, bool isMultiShifter)
        {
            if (isMultiShifter)
            {
                return style switch
                {
                    ShiftStyle.SequentialMulti => I18n.Get("VirtualShiftingConfigStyleHintSequentialMulti"),
                    ShiftStyle.ShimanoA => I18n.Get("VirtualShiftingConfigStyleHintShimanoA"),
                    ShiftStyle.ShimanoB => I18n.Get("VirtualShiftingConfigStyleHintShimanoB"),
                    ShiftStyle.SramMulti => I18n.Get("VirtualShiftingConfigStyleHintSramMulti"),
                    _ => ""
                };
            }

            return style switch
            {
                ShiftStyle.SequentialMulti => I18n.Get("VirtualShiftingConfigStyleHintSequentialSingle"),
                ShiftStyle.ShimanoA => "",
                ShiftStyle.ShimanoB => "",
                ShiftStyle.SramMulti => I18n.Get("VirtualShiftingConfigStyleHintSramSingle"),
                _ => ""
            };
        }

        /// <summary>
        /// Unlike the other label helpers this is not static, because it reads the gear set. A set
        /// without front shifting and a TotalCount of 12 gives "Name (1x12)"; front gears [34, 50]
        /// with rear gears running from 11 to 28 give "Name (50/34, 11-28)", with the last front
        /// gear printed first.
        /// </summary>
        private string GetRangeLabel(GearRangePreset preset)
        {
            var name = preset switch
            {
                GearRangePreset.MixedTerrain => I18n.Get("VirtualShiftingConfigRangeNameMixedTerrain"),
                GearRangePreset.Flat => I18n.Get("VirtualShiftingConfigRangeNameFlat"),
                GearRangePreset.AllArounder => I18n.Get("VirtualShiftingConfigRangeNameAllArounder"),
                GearRangePreset.Climbing => I18n.Get("VirtualShiftingConfigRangeNameClimbing"),
                _ => preset.ToString()
            };

            var set = gearSetProvider.Get(preset);
            if (!set.HasFrontShifting)
                return $"{name} (1x{set.TotalCount})";

            var front = set.FrontGears;
            var rear = set.RearGears;
            return $"{name} ({front[front.Count - 1]}/{front[0]}, {rear[0]}-{rear[rear.Count - 1]})";
        }

        private string GetRangeHintDescription(GearRangePreset preset)
        {
            return preset switch
            {
                GearRangePreset.MixedTerrain => I18n.Get("VirtualShiftingConfigRangeHintMixedTerrain"),
                GearRangePreset.Flat => I18n.Get("VirtualShiftingConfigRangeHintFlat"),
                GearRangePreset.AllArounder => I18n.Get("VirtualShiftingConfigRangeHintAllArounder"),
                GearRangePreset.Climbing => I18n.Get("VirtualShiftingConfigRangeHintClimbing"),
                _ => ""
            };
        }

        public void ShowMore()
        {
            // If the platform can open an external browser, the link is opened directly; otherwise
            // a QR dialog for the same address is shown.
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                UIUtils.OpenUrl("https://links.example/virtual-shifting");
            }
            else
            {
                var qr = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl("https://links.example/virtual-shifting", I18n.Get("MoreInformationOnLabel")));
                Screens.ShowUitkDialog(qr, true);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The left, right, up and down navigation of every focusable element found under root
            // is routed to root.
            var focusableElements = root.Query().Where(x => x.focusable).ToList();
            foreach (var element in focusableElements)
            {
                element.Navigation(navigation)
                    .Left(root)
                    .Right(root)
                    .Up(root)
                    .Down(root);
            }

            // The default chain runs from the style button to the toggle to the close button; the
            // range and more-info buttons are not part of it.
            navigation.Default = styleButton
                .Then(onScreenToggle)
                .Then(closeButton);
        }

        void Caliburn.Micro.IHandle<DeviceConnectionStatusChangedMessage>.Handle(DeviceConnectionStatusChangedMessage message)
        {
            // The message can arrive before LoadViews has run, when the element references are
            // still null.
            if (styleButton == null) return;
            // This updates the enabled state of the style row and the range lock, then the style
            // label and the sequential warning.
            RefreshAvailability();
            RefreshStyleButton();
        }

        void Caliburn.Micro.IHandle<TrainingStateChangedMessage>.Handle(TrainingStateChangedMessage message)
        {
            // Only the range lock depends on the training state, so this handler refreshes nothing
            // else.
            if (rangeButton == null) return;
            RefreshRangeLock();
        }
    }
}
