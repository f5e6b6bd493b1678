/*
 * Renders the detail panel for one selected device and switches it between a populated state and
 * an empty placeholder state. Awake attaches a SelectedDeviceViewController. Initialize builds
 * every child widget and wires the button and switch callbacks to that controller. Callers then
 * push data in through the Set* methods, which change widget text or visibility, and some of them
 * set NeedsLayoutChildren to request a new layout pass. LayoutChildren stacks content downward
 * from the icon, advancing a running bottom coordinate past each optional row, while the
 * disconnect button, hardware info and virtual shifting are anchored upward from the lower edge.
 * Changes in the visibility of the lower controls are reported through
 * DisplayAllButtonVisibilityChanged, which Update raises by polling and some setters raise
 * directly.
 */
using System;
using Sydenor.Backend.Device;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device.Extensions;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device {
    public class SelectedDeviceViewBase : BaseDeviceView
    {
        /// <summary>
        /// Read from AppConfig on every access, so a config change takes effect at the next
        /// ShowEmpty or ShowDebugButton call without rebuilding the view.
        /// </summary>
        private static bool Debug => AppConfig.Devices.DebugAnyDeviceAdapter;
        
        /// <summary>
        /// Assigned in Awake; the button callbacks created in Initialize call into whatever
        /// instance this holds.
        /// </summary>
        public SelectedDeviceViewController Controller { get; set;}
        
        protected UIImageLabel batteryValueLabel;
        protected UILabel batteryLabel;
        
        protected DeviceValuesView valuesView;
        
        /// <summary>
        /// Last seen DisplayAllButton.Hidden value, used by Update to detect changes. It starts
        /// true to match the hidden state Initialize gives the button, so no event fires on the
        /// first frame.
        /// </summary>
        private bool displayAllButtonHidden = true;
        /// <summary>
        /// Latched to true by OnDisplayAllClick and never reset here, so after one click ShowEmpty
        /// keeps the filter text and the 'display all' button hidden.
        /// </summary>
        private bool displayAllClicked = false;
        
        /// <summary>
        /// Gets the VirtualShiftingSwitch only when it's visible.
        /// </summary>
        public UISwitch VirtualShiftingSwitch => virtualShiftingContainer.Hidden ? null : virtualShiftingSwitch;  // *Null returned when virtual shifting is not displayed.*
        /// <summary>
        /// Raised when the 'display all' button's Hidden flag flips (detected in Update), when the
        /// debug button's visibility changes, and on every SetVirtualShiftingSwitchVisibility call.
        /// </summary>
        public Action DisplayAllButtonVisibilityChanged { get; set; }

        public SimpleButton DisconnectButton;
        /// <summary>
        /// Read only at click time through OnDisconnectButtonClicked, so it can be assigned or
        /// replaced after Initialize has created the button.
        /// </summary>
        public Action DisconnectButtonAction { get; set; }

        private UILabel crankLabel;
        private UIInputField crankInputField;
        private UIButton crankButton;
        private UIWaitingIndicatorView crankIndicator;
        
        private UILabel calibrationLabel;
        public UIButton CalibrationButton;
        
        public SimpleButton ChangeTrainerButton;

        private UILabel emptyLabel;
        private UILabel filterLabel;
        public SimpleButton DisplayAllButton;
        
        protected HWInfoView InfoView;

        private UIView virtualShiftingContainer;
        private UISwitch virtualShiftingSwitch;
        private UILabel virtualShiftingToggleLabel;

        public UIButton DebugButton;
        private UILabel debugSupportsGearingLabel;

        /// <summary>
        /// Starts false, so a first ShowEmpty(false) returns early and leaves every widget in the
        /// state Initialize gave it.
        /// </summary>
        private bool showEmpty = false;
        private bool showCrank = false;
        private bool showCalibration = false;
        private bool showDebugSupportsGearing = false;
        private bool showDebugButton = false;

        /// <summary>
        /// Read by Initialize, LayoutChildren and ShowEmpty to decide whether the crank-length row
        /// is active and takes vertical space in the layout.
        /// </summary>
        public virtual bool ShowCrank
        {
            get => showCrank;
            set
            {
            }
        }
        
        /// <summary>
        /// Setting a new value toggles the calibration label and button through their Active flags
        /// and requests a layout; assigning the current value does nothing.
        /// </summary>
        public virtual bool ShowCalibration
        {
            get => showCalibration;
            set
            {
                if(value == showCalibration)
                    return;

                showCalibration = value;
                ShowCalibrationViews(showCalibration);
                NeedsLayoutChildren = true;
            }
        }
        
        /// <summary>
        /// Only requests a layout; LayoutChildren then sets the label's Hidden flag from this
        /// value.
        /// </summary>
        public virtual bool ShowDebugSupportsGearing 
        {
            get => showDebugSupportsGearing;
            set
            {
                if(value == showDebugSupportsGearing)
                    return;

                showDebugSupportsGearing = value;
                NeedsLayoutChildren = true;
            }
        }
        
        /// <summary>
        /// Vertical offsets used by LayoutChildren; the first three are virtual so subclasses can
        /// change the spacing, while SideMargin is fixed.
        /// </summary>
        protected virtual int TopMargin => 32;
        
        protected virtual int VerticalSpace => 32;
        
        protected virtual int BottomMargin => 24;

        protected int SideMargin => 32;

        protected override void Awake()
        {
            base.Awake();

            // Adds the controller as a sibling component on the same GameObject, so it shares this
            // view's lifetime.
            Controller = gameObject.AddComponent<SelectedDeviceViewController>();
        }

        protected override void Update()
        {
            base.Update();

            // Polls each frame rather than hooking the button, because several code paths set
            // DisplayAllButton.Hidden directly; the event fires once per actual flip.
            if(DisplayAllButton.Hidden != displayAllButtonHidden)
            {
                displayAllButtonHidden = DisplayAllButton.Hidden;
                DisplayAllButtonVisibilityChanged?.Invoke();
            }
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Design3.Background.Subtle;

            LabelFactory.Design3.Style(nameLabel, LabelStyles.Text32ExtraBold, Colors.Design3.Text.Default);
            LabelFactory.Design3.Style(typeLabel, LabelStyles.Text24Bold, Colors.Design3.Text.Muted);
            
            batteryLabel = LabelFactory.Design3.Create(transform, "batteryLabel", LabelStyles.Text20Bold, Colors.Design3.Text.Muted, Sydenor.Backend.Translation.I18n.Settings.Get("deviceDetailBatteryLabel"));
            batteryLabel.Hidden = true;

            // The battery badge takes the signal icon's size so the two sit as matching badges on
            // the status row.
            batteryValueLabel = ImageLabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            batteryValueLabel.Size = signalIcon.Size;
            batteryValueLabel.name = nameof(batteryValueLabel);
            batteryValueLabel.BackgroundColor = Colors.Black;
            batteryValueLabel.SetCornerRadius(float.MaxValue);
            
            batteryValueLabel.Label.Color = Colors.White;
            // The text box inside the badge reuses BottomMargin for both dimensions, 24 by 24 with
            // the base value.
            batteryValueLabel.Label.Size = new Vector2(BottomMargin, BottomMargin);
            batteryValueLabel.Label.Alignment = TextAnchor.MiddleCenter;

            batteryValueLabel.Hidden = true;
            
            valuesView = global::PeldaRia.UI.UIRect.Create<DeviceValuesView>(transform, nameof(valuesView));

            crankLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            crankLabel.name = nameof(crankLabel);
            crankLabel.Size = new Vector2(150, 50);
            crankLabel.Color = Colors.Black;
            crankLabel.Alignment = TextAnchor.MiddleLeft;
            crankLabel.Text = Sydenor.Backend.Translation.I18n.Settings.Get("deviceCrankLengthLabel");

            crankInputField = InputFieldFactory.Create(transform, InputFieldSize.Plain, TextAnchor.MiddleCenter, null);
            crankInputField.name = nameof(crankInputField);
            
            crankButton = ButtonFactory.CreateBlack25(transform, Sydenor.Backend.Translation.I18n.Settings.Get("deviceCrankConfirmButton"), null, ButtonSize.Plain);
            crankButton.name = nameof(crankButton);
            // The raw input text is passed unparsed; converting and validating it is left to the
            // controller.
            crankButton.OnClick.AddListener(() => Controller.SetCrankLength(crankInputField.Text));

            crankIndicator = global::PeldaRia.UI.UIRect.Create<UIWaitingIndicatorView>(transform, null);
            
            // Creation starts collapsed or expanded from the current flags, because ShowCrank
            // ignores assignments in this base class.
            ShowCrankLengthViews(ShowCrank);

            calibrationLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            calibrationLabel.name = nameof(calibrationLabel);
            calibrationLabel.Size = new Vector2(225, 50);
            calibrationLabel.Alignment = TextAnchor.MiddleLeft;
            calibrationLabel.Color = Colors.Black;
            calibrationLabel.Text = Sydenor.Backend.Translation.I18n.Settings.Get("deviceCalibrationLabel");

            CalibrationButton = ButtonFactory.CreateBlack25(transform, Sydenor.Backend.Translation.I18n.Settings.Get("deviceCalibrationButton"), null, ButtonSize.Plain);
            CalibrationButton.name = nameof(CalibrationButton);
            // The lambda reads Controller when clicked, whereas the method groups passed for
            // ChangeTrainerButton and DebugButton below bind to the Controller instance present
            // while Initialize runs.
            CalibrationButton.OnClick.AddListener(() => Controller.NavigateToCalibrationScreen());
            ShowCalibrationViews(ShowCalibration);

            // Passing Controller.NavigateToTrainerSelectionScreen as a method group dereferences
            // Controller here, so Controller must already be set when this line executes.
            ChangeTrainerButton = ButtonFactory.Design3.Create(transform, nameof(ChangeTrainerButton), ButtonStyles.Secondary.Large, Sydenor.Backend.Translation.I18n.Settings.Get("changeTrainer"), null, action: Controller.NavigateToTrainerSelectionScreen);
            ShowClassicTrainerViews(ShowTrainer);
            
            debugSupportsGearingLabel = LabelFactory.Create(transform, 16, FontTypeFace.Proportional);
            debugSupportsGearingLabel.name = nameof(debugSupportsGearingLabel);
            debugSupportsGearingLabel.Alignment = TextAnchor.MiddleLeft;
            debugSupportsGearingLabel.Color = Colors.Black;

            DisconnectButton = ButtonFactory.Design3.Create(transform, nameof(DisconnectButton), ButtonStyles.Secondary.Large, Sydenor.Backend.Translation.I18n.Settings.Get("deviceDetailDisconnectButton"), null, action: OnDisconnectButtonClicked);

            emptyLabel = LabelFactory.Design3.Create(transform, nameof(emptyLabel), LabelStyles.Text24Bold, Colors.Design3.Text.Default, Sydenor.Backend.Translation.I18n.Settings.Get("deviceDetailNotSelectedLabel"));
            emptyLabel.Alignment = TextAnchor.MiddleCenter;
            emptyLabel.Hidden = true;

            filterLabel = LabelFactory.Design3.Create(transform, nameof(filterLabel), LabelStyles.Text24, Colors.Design3.Text.Muted, null);
            filterLabel.Alignment = TextAnchor.MiddleCenter;
            filterLabel.Hidden = true;

            // Created hidden; it is shown only by ShowEmpty(true) and only until it has been
            // clicked once.
            DisplayAllButton = ButtonFactory.Design3.Create(transform, nameof(DisplayAllButton), ButtonStyles.Secondary.Large, Sydenor.Backend.Translation.I18n.Settings.Get("deviceScanDisplayAll"), null, action: OnDisplayAllClick);
            DisplayAllButton.Hidden = true;

            // The 'Test trainer' label is a fixed string rather than a translation key, unlike the
            // other buttons.
            DebugButton = ButtonFactory.CreateBlack(transform, "Test trainer", null, ButtonSize.Plain);
            DebugButton.name = nameof(DebugButton);
            DebugButton.Hidden = true;
            DebugButton.OnClick.AddListener(Controller.NavigateToDebugScreen);

            InfoView = global::PeldaRia.UI.UIRect.Create<HWInfoView>(transform, "HWInfoView");
            // Not a raycast target, so pointer events pass through the info panel to whatever lies
            // behind it.
            InfoView.RaycastTarget = false;
            
            // Virtual shifting
            virtualShiftingContainer = global::PeldaRia.UI.UIRect.Create<UIView>(transform, nameof(virtualShiftingContainer));
            virtualShiftingContainer.BackgroundColor = Colors.Design3.Background.Canvas;
            virtualShiftingContainer.Height = 64;
            virtualShiftingContainer.SetCornerRadius(32f);
            virtualShiftingContainer.Hidden = true;
            
            // The label and switch are children of the container, so LayoutChildren positions them
            // in the container's own coordinates.
            virtualShiftingToggleLabel = LabelFactory.Design3.Create(virtualShiftingContainer.transform, nameof(virtualShiftingToggleLabel), LabelStyles.Text24Bold, Colors.Design3.Text.Default, Sydenor.Backend.Translation.I18n.Get("VirtualShiftingLabel"));
            virtualShiftingToggleLabel.Hidden = true;
            
            virtualShiftingSwitch = ToggleFactory.Design3.Create(virtualShiftingContainer.transform, nameof(virtualShiftingSwitch), SwitchStyles.Medium);
            virtualShiftingSwitch.OnBackgroundColor = Colors.Design3.NonContextual.Eucalyptus.Default;
            virtualShiftingSwitch.OffBackgroundColor = Colors.Design3.Background.Subtle;
            // Forwards each user toggle straight to the controller; this view keeps no copy of the
            // switch state.
            virtualShiftingSwitch.OnValueChanged.AddListener((isOn) => Controller.OnVirtualShiftingChanged(isOn));
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            iconImage.CenterX = Width / 2f;
            iconImage.Top = TopMargin;

            nameLabel.CenterX = Width / 2f;
            nameLabel.Top = iconImage.Bottom + VerticalSpace;

            typeLabel.CenterX = Width / 2f;
            typeLabel.Top = nameLabel.Bottom + VerticalSpace * 0.5f;

            connectionStatusLabel.TrimSize();
            // Both the signal icon and the status text are centered on one line that sits
            // VerticalSpace below the type label.
            signalIcon.CenterY = connectionStatusLabel.CenterY = typeLabel.Bottom + VerticalSpace;
            if(batteryLabel.Hidden)
            {
                // With no battery shown, the icon plus status text are centered as one group. For
                // example, with a 32-wide active icon the label moves right by (32 + 16) / 2 = 24,
                // and the icon is then placed 16 to its left, so the pair straddles the middle.
                connectionStatusLabel.CenterX = Width * 0.5f;
                connectionStatusLabel.CenterX += signalIcon.Active ? (signalIcon.Width + 16) * 0.5f : 0f; 
                signalIcon.Right = connectionStatusLabel.Left - 16f;
            }
                
            else
            {
                // With a battery shown, the status group is left-aligned and the battery label and
                // badge are right-aligned on the same line.
                signalIcon.Left = SideMargin;
                connectionStatusLabel.Left = signalIcon.Active ? signalIcon.Right + 16 : SideMargin;

                batteryLabel.TrimSize();
                batteryLabel.Right = Width - SideMargin;
                batteryLabel.Top = connectionStatusLabel.Top;

                batteryValueLabel.Right = batteryLabel.Left - 16f;
                batteryValueLabel.Top = signalIcon.Top;
            }

            valuesView.Size = new Vector2(Width, 108);
            valuesView.Top = signalIcon.Bottom + VerticalSpace;
            valuesView.CenterX = Width / 2f;
            float bottom = valuesView.Bottom;
            
            // Row centers start 2 * VerticalSpace + 25 below the values view (89 with the
            // defaults), and each crank or calibration row then adds VerticalSpace + 50, which is
            // 82.
            bottom += 2 * VerticalSpace + 25;
            if(ShowCrank)
            {
                crankLabel.Left = SideMargin;
                crankLabel.CenterY = bottom;
                
                crankInputField.CenterX = Width * 0.5f;
                crankInputField.CenterY = bottom;
                
                crankButton.Right = Width - SideMargin;
                crankButton.CenterY = bottom;

                bottom += VerticalSpace + 50;
            }

            if(ShowCalibration)
            {
                calibrationLabel.Left = SideMargin;
                calibrationLabel.CenterY = bottom;
                
                CalibrationButton.Right = Width - SideMargin;
                CalibrationButton.CenterY = bottom;

                bottom += VerticalSpace + 50;
            }

            // The trainer row stacks two labels around the row center: the trainer label is raised
            // by half the tire label's height and the tire label lowered by half the trainer
            // label's height, while the button stays centered on the row.
            if (ShowTrainer)
            {
                classicTrainerLabel.Left = SideMargin;
                classicTrainerLabel.CenterY = bottom - tireSizeLabel.Height / 2;
                
                tireSizeLabel.Left = 2 * SideMargin;
                tireSizeLabel.CenterY = bottom + classicTrainerLabel.Height / 2;
                
                ChangeTrainerButton.Right = Width - SideMargin;
                ChangeTrainerButton.CenterY = bottom;

                bottom += VerticalSpace + tireSizeLabel.Height + classicTrainerLabel.Height;
            }

            // This sets visibility from ShowDebugSupportsGearing alone on every layout pass, which
            // overrides the state ShowEmpty set for this label.
            debugSupportsGearingLabel.Hidden = !ShowDebugSupportsGearing;
            if(ShowDebugSupportsGearing)
            {
                debugSupportsGearingLabel.Size = new Vector2(225, 50);
                debugSupportsGearingLabel.Left = SideMargin;
                debugSupportsGearingLabel.CenterY = bottom;
            }
            
            // Lower-edge anchoring: the disconnect button sits BottomMargin above the bottom, and
            // everything below this point is positioned upward from it.
            DisconnectButton.Right = Width - SideMargin;
            DisconnectButton.Bottom = Height - BottomMargin;

            // Starts at the disconnect button's top and moves up to the info panel's top when the
            // panel is laid out here, so virtual shifting always sits 32 above the highest lower
            // control.
            var anchorHeight = DisconnectButton.Top;
            // The info panel is laid out only while it is a direct child of this view; if it has
            // been reparented elsewhere it is left untouched and virtual shifting anchors to the
            // disconnect button instead.
            if(InfoView.Parent == transform)
            {
                InfoView.Size = new Vector2(Width - 2 * SideMargin, 188);
                InfoView.Left = SideMargin;
                InfoView.Bottom = DisconnectButton.Top - VerticalSpace;
                anchorHeight = InfoView.Top;
            }

            if(!virtualShiftingContainer.Hidden)
            {
                virtualShiftingContainer.Width = Width - 2 * SideMargin;
                virtualShiftingContainer.Left = SideMargin;
                virtualShiftingContainer.Bottom = anchorHeight - 32;
                
                virtualShiftingToggleLabel.Left = SideMargin;
                virtualShiftingToggleLabel.CenterY = virtualShiftingContainer.Height * 0.5f;
                
                virtualShiftingSwitch.Right = virtualShiftingContainer.Width - 16;
                virtualShiftingSwitch.CenterY = virtualShiftingContainer.Height * 0.5f;
            }
            
            // Placeholder widths are capped at the view width minus both side margins, and the
            // filter text is trimmed to the empty label's resulting width.
            emptyLabel.TrimSize(Width - 2 * SideMargin);
            emptyLabel.CenterX = Width * 0.5f;
            
            filterLabel.TrimSize(emptyLabel.Width);
            filterLabel.CenterX = Width * 0.5f;

            DisplayAllButton.CenterX = filterLabel.CenterX;
            DisplayAllButton.CenterY = Height * 0.8f;

            // The gap between the icon and the 'display all' button is split into three equal
            // spaces: above the empty label, between the two labels, and below the filter label.
            // For example, icon bottom 200, button top 680 and label heights 40 and 80 give (680 -
            // 200 - 40 - 80) / 3 = 120, so the labels start at 320 and 480.
            var space = (DisplayAllButton.Top - iconImage.Bottom - emptyLabel.Height - filterLabel.Height) / 3f;

            emptyLabel.Top = iconImage.Bottom + space;
            filterLabel.Top = emptyLabel.Bottom + space;

            DebugButton.Left = SideMargin;
            // Top is set to Height + BottomMargin, which places the debug button BottomMargin past
            // the view's lower edge rather than inside the stacked layout.
            DebugButton.Top = Height + BottomMargin;
        }
        
        public override void Clear()
        {
            base.Clear();
            
            // Empties all four value slots; SetValueUnits turns the nulls into empty strings.
            for(var i = 0; i < 4; ++i)
            {
                SetValueUnits(i, null, null);
            }
            
            // Passing null hides both the battery label and the badge, which also switches
            // LayoutChildren back to the centered status line.
            SetBattery(null);
            InfoView.Clear();
        }

        public override void SetName(string value)
        {
            base.SetName(value);

            // Resizes the label to fit the new text so the centering in LayoutChildren uses the
            // real width.
            nameLabel.TrimSize();
        }

        public virtual void ShowEmpty(bool isEmpty = true)
        {
            // Repeated calls with the same state are ignored, so widget visibility is changed only
            // on an actual transition.
            if(showEmpty == isEmpty)
                return;
            
            showEmpty = isEmpty;

            nameLabel.Hidden = isEmpty;
            typeLabel.Hidden = isEmpty;
            // The signal icon stays hidden while populated if SignalStrength is null.
            signalIcon.Hidden = isEmpty || SignalStrength == null;
            connectionStatusLabel.Hidden = isEmpty;
            batteryValueLabel.Hidden = isEmpty;
            batteryLabel.Hidden = isEmpty;
            DisconnectButton.Hidden = isEmpty;

            // Optional rows appear only when the view is populated and their own flag is set;
            // these helpers use Active, while the other widgets here use Hidden.
            ShowCrankLengthViews(!isEmpty && ShowCrank);
            ShowCalibrationViews(!isEmpty && ShowCalibration);
            ShowClassicTrainerViews(!isEmpty && ShowTrainer);

            valuesView.Hidden = isEmpty;
            
            emptyLabel.Hidden = !isEmpty;
            // Once 'display all' has been clicked, entering the empty state no longer shows the
            // filter text or the button.
            filterLabel.Hidden = !isEmpty || displayAllClicked;
            DisplayAllButton.Hidden = !isEmpty || displayAllClicked;
            // The icon is shown in both states because the empty-state spacing is measured from
            // its bottom edge.
            iconImage.Hidden = false;
            
            debugSupportsGearingLabel.Hidden = !Debug || isEmpty || !ShowDebugSupportsGearing;
            DebugButton.Hidden = !Debug || isEmpty || !showDebugButton;

            InfoView.ShowEmpty(isEmpty);

            // Hide at first to remove visible artifacts.
            virtualShiftingContainer.Hidden = true;
        }

        protected virtual void ShowCrankLengthViews(bool show)
        {
            crankLabel.Active = show;
            crankInputField.Active = show;
            crankButton.Active = show;
        }

        protected virtual void ShowCalibrationViews(bool show)
        {
            calibrationLabel.Active = show;
            CalibrationButton.Active = show;
        }
        
        protected override void ShowClassicTrainerViews(bool show)
        {
            base.ShowClassicTrainerViews(show);

            ChangeTrainerButton.Active = show;
        }

        public override void SetSourceType(DeviceSourceType value)
        {
            base.SetSourceType(value);
            
            typeLabel.TrimSize();

            // The filter description is a translated format filled with the source type's display
            // name, shown under the empty label.
            filterLabel.Text = Sydenor.Backend.Translation.I18n.Settings.Get("deviceScanFilterDescription", value.DisplayName());
            
            NeedsLayoutChildren = true;
        }
        
        public void SetVirtualShiftingSwitchVisibility(bool visible)
        {
            // The switch, its label and the container are all hidden or shown together, and a
            // layout is requested because LayoutChildren positions the container only while it is
            // visible.
            virtualShiftingSwitch.Hidden = !visible;
            virtualShiftingToggleLabel.Hidden = !visible;
            virtualShiftingContainer.Hidden = !visible;

            NeedsLayoutChildren = true;

            // This event fires on every call, even when visibility did not change.
            DisplayAllButtonVisibilityChanged?.Invoke();
        }
        
        public void SetVirtualShiftingSwitch(bool value)
        {
            virtualShiftingSwitch.IsOn = value;
        }

        /// <summary>
        /// A non-null array must hold at least two items, the value at 0 and the units at 1; a null
        /// array clears the slot.
        /// </summary>
        public virtual void SetValueUnits(int index, string[] valueUnit)
        {
            SetValueUnits(index, valueUnit != null ? valueUnit[0] : null, valueUnit != null ? valueUnit[1] : null);
        }
        
        public virtual void SetValueUnits(int index, string value, string units)
        {
            // Valid indices are 0 to 3, matching the four slots Clear resets; anything else is
            // logged and ignored.
            if((index < 0) || (index >= 4))
            {
                log.Warn("Index {Index} out of bounds, should be <0;{ValuesCount}), ignoring", index, 4);
                return;
            }
            
            // Nulls become empty strings and units are upper-cased with the current culture, so
            // "rpm" is shown as "RPM".
            valuesView.SetValueUnits(index, value ?? "", units?.ToUpper() ?? "");
        }

        /// <summary>
        /// Null hides the battery label and badge; any other string, including an empty one, shows
        /// both with that text.
        /// </summary>
        public void SetBattery(string value)
        {
            if(value == null)
            {
                batteryLabel.Hidden = true;
                batteryValueLabel.Hidden = true;
                return;
            }
            
            batteryLabel.Hidden = false;
            batteryValueLabel.Hidden = false;
            batteryValueLabel.Text = value;
        }
        
        public void SetCrankLength(double value)
        {
            // Formatted with the current culture, so the decimal separator follows the user's
            // locale.
            crankInputField.Text = value.ToString();
        }

        /// <summary>
        /// One spinner is shared by the read and write crank operations; each call retargets it
        /// first, so only one of the two can show progress at a time.
        /// </summary>
        public void SetRequestCrankRunning(bool running)
        {
            crankIndicator.SetTarget(crankInputField);
            if(running)
                crankIndicator.Show();
            else crankIndicator.Hide();
        }
        
        public void SetSetCrankRunning(bool running)
        {
            crankIndicator.SetTarget(crankButton);
            if(running)
                crankIndicator.Show();
            else crankIndicator.Hide();
        }

        /// <summary>
        /// The gear is used only when supports is true; for example 2.456 is shown as "Current
        /// gear: 2.46" using the current culture.
        /// </summary>
        public void SetDebugSupportsGearing(bool supports, double? gear = null)
        {
            if(supports)
            {
                if(gear.HasValue)
                {
                    debugSupportsGearingLabel.Text = $"Current gear: {gear.Value:0.00}";
                    return;
                }
                
                debugSupportsGearingLabel.Text = "Supports gearing";
            }
            else
            {
                debugSupportsGearingLabel.Text = "Does not support gearing";
            }
        }
        
        public void ShowDebugButton(bool show)
        {
            // Captures the old state so the event is raised only when the button's visibility
            // actually changes.
            var oldHidden = DebugButton.Hidden;
            
            showDebugButton = show;
            // The non-short-circuit | gives the same result as ||: the button is visible only with
            // debug enabled, a populated view and show set to true.
            DebugButton.Hidden = !Debug | showEmpty | !showDebugButton;

            if(oldHidden != DebugButton.Hidden)
            {
                DisplayAllButtonVisibilityChanged?.Invoke();
            }
        }

        /// <summary>
        /// Hides the filter text and the button at once; the next Update sees the Hidden change and
        /// raises DisplayAllButtonVisibilityChanged before the controller is asked to list all
        /// sensors.
        /// </summary>
        private void OnDisplayAllClick()
        {
            displayAllClicked = true;
            filterLabel.Hidden = true;
            DisplayAllButton.Hidden = true;

            Controller.DisplayAllSensors();
        }

        private void OnDisconnectButtonClicked()
        {
            DisconnectButtonAction?.Invoke();
        }

        /// <summary>
        /// These setters forward each hardware detail unchanged to the info panel, which Clear
        /// empties along with the rest of the view.
        /// </summary>
        public void SetManufacturer(string value)
        {
            InfoView.SetManufacturer(value);
        }
        
        public void SetFwRevision(string value)
        {
            InfoView.SetFwRevision(value);
        }
        
        public void SetSwRevision(string value)
        {
            InfoView.SetSwRevision(value);
        }
        
        public void SetHwRevision(string value)
        {
            InfoView.SetHwRevision(value);
        }
        
        public void SetSerial(string value)
        {
            InfoView.SetSerial(value);
        }
        
        public void SetModel(string value)
        {
            InfoView.SetModel(value);
        }
        
        public void SetLocation(string value)
        {
            InfoView.SetLocation(value);
        }
    }
}
