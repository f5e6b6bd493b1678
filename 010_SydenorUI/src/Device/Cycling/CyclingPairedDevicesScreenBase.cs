/*
 * Builds the cycling device-pairing screen: a title bar, six device source views (power,
 * speed-to-power, heart rate, cadence, controllable trainer and remote control), an "or" label, a
 * save button and a directional navigation graph. Each source view is registered by type with a
 * PairedDevicesScreenController. Platform subclasses supply the concrete source view through
 * CreateDeviceSourceView and may add a help button or label. Initialize depends on the Controller
 * and managers fetched in Awake, and Start builds navigation from the views Initialize created. In
 * first-ride mode the save button becomes a start-ride button, and Update rechecks about every
 * half second whether it can be enabled.
 */
using Sydenor.UI.Common.Consts;
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Device.Extensions;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Device.RemoteControl;
using PeldaRia.Analytics;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.Utils.Clocks;
using UnityEngine;
using Screens = Sydenor.UI.Common.ScreenSystem.Screens;

namespace Sydenor.UI.Device.Cycling
{
    /// <summary>
    /// Abstract; callers get an instance through CreateScreen, which returns one of the three
    /// platform subclasses.
    /// </summary>
    public abstract class CyclingPairedDevicesScreenBase : BaseScreen, IScaling<DashboardScaling>
    {
        #region Consts
        /// <summary>
        /// Outer margin for the bottom-right save button and for the panel height budget;
        /// subclasses also use it to place their left-side help control.
        /// </summary>
        protected const float Inset = 40.0f;
        /// <summary>
        /// Vertical gap between the stacked right-column panels; the 48 in RightPanelSize reserves
        /// three of these gaps.
        /// </summary>
        private const float RightPanelSpacing = 16.0f;
        #endregion

        #region Views
        protected DeviceSourceViewBase powerSourceView;
        protected DeviceSourceViewBase speedSourceView;
        protected DeviceSourceViewBase heartRateSourceView;
        protected DeviceSourceViewBase cadenceSourceView;
        protected DeviceSourceViewBase controllableSourceView;
        protected DeviceSourceViewBase shiftingSourceView;
        UILabel orLabel;
        #endregion

        #region Adapters

        UINavigation navigation;
        
        #endregion

        #region Buttons

        protected SimpleButton saveAndCloseButton;
        protected SimpleButton helpButton;

        #endregion

        #region Spec

        DeviceSetManager deviceSetManager;
        /// <summary>
        /// Time of the last CheckIfAbleToFirstRide; Update compares against it to throttle
        /// rechecks.
        /// </summary>
        TimeSpan updateValueTimestamp;
        IUserSettingsManager userSettingsManager;
        protected DevicesTitleView titleView;

        /// <summary>
        /// Set only by SetFirstRide once all its conditions pass; it turns on periodic rechecks and
        /// makes StartRide start a ride instead of closing.
        /// </summary>
        bool firstRide;

        #endregion

        #region Properties

        /// <summary>
        /// Height left after the title, the inset and 194 units for the or-label gap and save area,
        /// split between the two left panels. With Height 1080 and a 100-tall title: (1080 - 100 -
        /// 40 - 194) * 0.5 = 373 each, so power spans 100 to 473, the or label centers at 517 and
        /// speed spans 561 to 934.
        /// </summary>
        Vector2 LeftPanelSize => new Vector2(680, (Height - titleView.Height - Inset - 194) * 0.5f);
        /// <summary>
        /// Four right panels share the height after the title, inset, three 16-unit gaps (48) and
        /// 106 units at the bottom. With the same numbers: (1080 - 100 - 40 - 48 - 106) / 4 =
        /// 196.5, so the column also ends at 934, level with the left column.
        /// </summary>
        Vector2 RightPanelSize => new Vector2(680, (Height - titleView.Height - Inset - 48 - 106) / 4.0f);

        /// <summary>
        /// Reported to the scaling system as this screen's minimum reference resolution.
        /// </summary>
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1600, 512);
        #endregion
        
        #region Controller

        /// <summary>
        /// Added in Awake and shared by every source view: it receives each view's change action
        /// and is asked whether training is in progress.
        /// </summary>
        PairedDevicesScreenController Controller { get; set; }

        #endregion

        #region Creation

        /// <summary>
        /// Builds the platform subclass through the generic CreateScreen overload. When
        /// transparentBackground is set, the child named backgroundImage is made 90% opaque, so
        /// that child must exist or the lookup fails.
        /// </summary>
        public static CyclingPairedDevicesScreenBase CreateScreen(bool transparentBackground = false)
        {
            var screen = CreateScreen<CyclingPairedDevicesScreenBase,
                PlatformSpecific.CyclingPairedDevicesScreenDesktop,
                PlatformSpecific.CyclingPairedDevicesScreenMobile,
                PlatformSpecific.CyclingPairedDevicesScreenTvOS>();

            if (transparentBackground)
            {
                screen.transform.Find("backgroundImage").GetComponent<UIRawImage>().Alpha = 0.9f;
            }
            
            return screen;
        }
        
        #endregion
        
        #region Base

        /// <summary>
        /// Each platform returns its own DeviceSourceViewBase subtype; Initialize calls this six
        /// times, once per source type.
        /// </summary>
        protected abstract DeviceSourceViewBase CreateDeviceSourceView();

        /// <summary>
        /// Initialize reads Controller and SetFirstRide reads userSettingsManager, so this setup
        /// must have run before either.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            Controller = AddComponent<PairedDevicesScreenController>();
            deviceSetManager = IoC.Get<DeviceSetManager>();
            userSettingsManager = IoC.Get<IUserSettingsManager>();
        }

        /// <summary>
        /// Builds navigation after setup; helpButton is linked only if a subclass has created it by
        /// the time this runs.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            
            UpdateNavigation();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            CreateBackgroundImage();

            CloseOnEscape = true;
            
            //Title
            titleView = Create<DevicesTitleView>(transform, "titleView");
            // The title's close and remote-controllers buttons route to Close and to the remote
            // controllers screen; the close button gets the initial selection.
            titleView.SetTitle(I18n.Settings.Get("cyclingDevicesScreenTitle"));
            titleView.CloseButtonAction = Close;
            titleView.CloseButton.ButtonComponent.Select();
            titleView.CloseButton.GetAnalytics().Init("CyclingDevices_ExitScreen", "CyclingPairedDevicesScreen_CloseButton");
            titleView.Controller.SetRemoteControllersButtonAction(ShowRemoteControllersScreen);

            //Device Sources
            powerSourceView = CreateDeviceSourceView();
            // Each source view gets a name, the controller's shared change action and its source
            // type, then is registered with the controller under that type; the same steps repeat
            // for all six views.
            powerSourceView.name = "powerSourceView";
            powerSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            powerSourceView.SetSourceType(DeviceSourceType.CyclingPower);
            Controller.AddView(DeviceSourceType.CyclingPower, powerSourceView);

            // LayoutChildren places this label in the gap between the power and speed panels.
            orLabel = LabelFactory.Design3.Create(transform, "orLabel", LabelStyles.Uppercase24,
                Colors.Design3.Text.Default, I18n.Settings.Get("devicesOrLabel"));

            speedSourceView = CreateDeviceSourceView();
            speedSourceView.name = "speedSourceView";
            speedSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            speedSourceView.SetSourceType(DeviceSourceType.CyclingSpeedToPower);
            Controller.AddView(DeviceSourceType.CyclingSpeedToPower, speedSourceView);

            heartRateSourceView = CreateDeviceSourceView();
            heartRateSourceView.name = "heartRateSourceView";
            heartRateSourceView.SetSourceType(DeviceSourceType.HeartRate);
            heartRateSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            Controller.AddView(DeviceSourceType.HeartRate, heartRateSourceView);

            cadenceSourceView = CreateDeviceSourceView();
            cadenceSourceView.name = "cadenceSourceView";
            cadenceSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            cadenceSourceView.SetSourceType(DeviceSourceType.CyclingCadence);
            Controller.AddView(DeviceSourceType.CyclingCadence, cadenceSourceView);

            controllableSourceView = CreateDeviceSourceView();
            controllableSourceView.name = "controllableSourceView";
            controllableSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            controllableSourceView.SetSourceType(DeviceSourceType.CyclingControllable);
            Controller.AddView(DeviceSourceType.CyclingControllable, controllableSourceView);

            shiftingSourceView = CreateDeviceSourceView();
            shiftingSourceView.name = "shiftingSourceView";
            shiftingSourceView.ChangeDeviceAction = Controller.ChangeButtonAction;
            shiftingSourceView.SetSourceType(DeviceSourceType.RemoteControl);
            Controller.AddView(DeviceSourceType.RemoteControl, shiftingSourceView);

            shiftingSourceView.Active = true;
            
            //Controls
            navigation = AddComponent<UINavigation>();

            //Permanent buttons

            saveAndCloseButton = ButtonFactory.Design3.Create(transform, "saveAndCloseButton",
                ButtonStyles.Accent.Large, I18n.Settings.Get("saveAndClose"), null, true, null);
            // Close is appended here; SetFirstRide and SetOnSaveAction assign with = and so
            // replace it.
            saveAndCloseButton.Action += Close;

            saveAndCloseButton.GetAnalytics().Init("CyclingDevices_LetsStartFirstRide", "CyclingPairedDevicesScreen_SaveAndCloseButton");
        }

        /// <summary>
        /// Enters first-ride mode only when isFirstRide is true, the ride-tutorial-completed remote
        /// flag is not set and no training is in progress; otherwise the button keeps closing the
        /// screen. The save action is then replaced by StartRide, which does not close the screen
        /// itself, and the button's enabled state is checked at once. A later SetOnSaveAction call
        /// overwrites StartRide.
        /// </summary>
        public void SetFirstRide(bool isFirstRide)
        {
            var remoteSettings = userSettingsManager.GetRemoteSettings();
            if(!isFirstRide || remoteSettings.IsFlagTrue("ride-tutorial-completed"))
                return;

            if (Controller.IsTrainingInProgress())
            {
                return;
            }
            
            firstRide = true;
            saveAndCloseButton.Text = I18n.Settings.Get("letsStartFirstRide");
            // Resizes the button to fit the new label.
            saveAndCloseButton.SetPreferredWidth();

            saveAndCloseButton.Action = StartRide;
            CheckIfAbleToFirstRide();
        }

        /// <summary>
        /// A null action is ignored and leaves the current action in place. Otherwise the given
        /// action replaces whatever was set, including StartRide from SetFirstRide, and Close runs
        /// after it.
        /// </summary>
        public void SetOnSaveAction(Action action)
        {
            if (action == null)
                return;

            saveAndCloseButton.Action = action;
            saveAndCloseButton.Action += Close;
        }

        protected override void Update()
        {
            base.Update();
            
            // Seconds since the last check; every check resets updateValueTimestamp, so rechecks
            // happen at most about twice per second.
            var passedTime = Clock.SecondsSince(updateValueTimestamp);
            if (firstRide && passedTime > 0.5)
            {
                CheckIfAbleToFirstRide();
            }
        }

        /// <summary>
        /// Enables the button only when the bike device set has a power source and no training is
        /// running; a missing device set counts as no source. Records the check time for Update.
        /// </summary>
        private void CheckIfAbleToFirstRide()
        {
            var mainSource = deviceSetManager.BikeDeviceSet?.PowerSource != null;
            var trainingInProgress = Controller.IsTrainingInProgress();
            saveAndCloseButton.Active = mainSource && !trainingInProgress;
            updateValueTimestamp = Clock.Now;
        }

        /// <summary>
        /// Platform subclasses call this after base.Initialize. Subclasses that skip it leave
        /// helpButton null, and navigation then has no help node.
        /// </summary>
        protected void CreateSupportButtons()
        {
            helpButton = ButtonFactory.Design3.Create(transform, "helpButton",
                ButtonStyles.Tertiary.Large, I18n.Settings.Get("helpButton"), Resources.Load<Sprite>("Images/Design3/icon-book-open"), true,
                () => Common.UIUtils.OpenUrl("https://help.example/get-started"));

            helpButton.GetAnalytics().Init("CyclingDevices_Help", "CyclingPairedDevicesScreen_HelpButton");
        }

        /// <summary>
        /// Outside first-ride mode, or while training is running, it just closes; otherwise it
        /// hands off to Controller.StartFirstRide and leaves the screen open.
        /// </summary>
        protected void StartRide()
        {
            if (!firstRide || Controller.IsTrainingInProgress())
            {
                Close();
                return;
            }

            Controller.StartFirstRide();
        }

        /// <summary>
        /// Left column holds power then speed, with the or label in an 88-unit gap between them.
        /// Right column stacks heart rate, cadence, controllable and shifting with 16-unit gaps.
        /// The columns sit 8 units either side of the horizontal center.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            powerSourceView.Size = LeftPanelSize;
            speedSourceView.Size = LeftPanelSize;
            heartRateSourceView.Size = RightPanelSize;
            cadenceSourceView.Size = RightPanelSize;
            controllableSourceView.Size = RightPanelSize;
            
            // Right edge sits 8 units left of center; the right column starts 8 units right of it,
            // leaving a 16-unit gutter.
            powerSourceView.Right = Width * 0.5f - 8;
            powerSourceView.Top = titleView.Height;

            orLabel.CenterX = powerSourceView.CenterX;
            // 44 is half of the 88-unit gap below, so the label is centered in it.
            orLabel.CenterY = powerSourceView.Bottom + 44;
            
            speedSourceView.Left = powerSourceView.Left;
            speedSourceView.Top = powerSourceView.Bottom + 88;
            
            heartRateSourceView.Left = Width * 0.5f + 8;
            heartRateSourceView.Top = titleView.Height;
        
            
            cadenceSourceView.Left = heartRateSourceView.Left;
            cadenceSourceView.Top = heartRateSourceView.Bottom + RightPanelSpacing;
            
            controllableSourceView.Left = cadenceSourceView.Left;
            controllableSourceView.Top = cadenceSourceView.Bottom + RightPanelSpacing;
            
            shiftingSourceView.Size = RightPanelSize;
            shiftingSourceView.Left = controllableSourceView.Left;
            shiftingSourceView.Top = controllableSourceView.Bottom + RightPanelSpacing;

            // Save button is anchored to the bottom-right corner, Inset from both edges.
            saveAndCloseButton.Right = Width - Inset;
            saveAndCloseButton.Bottom = Height - Inset;
        }

        /// <summary>
        /// Rebuilds the directional focus graph from scratch. Optional nodes are null when absent:
        /// the remote controllers node when its button is hidden, the help node when no help button
        /// exists. Links fall back with ?? to the next node. Power gets default focus, and moving
        /// up from the title or down from save wraps around.
        /// </summary>
        private void UpdateNavigation()
        {
            navigation.Clear();

            var titleNode = navigation.Add(titleView.CloseButton.ButtonComponent);
            var remoteControllersNode = titleView.Controller.IsRemoteControllersButtonVisible
                ? navigation.Add(titleView.RemoteControllersButton.ButtonComponent)
                : null;
            // Unity's bool conversion: a null or destroyed helpButton gives no help node.
            var helpNode = helpButton ? navigation.Add(helpButton.ButtonComponent) : null;

            var powerNode = navigation.Add(powerSourceView.ChangeButton.ButtonComponent);
            var speedNode = navigation.Add(speedSourceView.ChangeButton.ButtonComponent);
            var hrNode = navigation.Add(heartRateSourceView.ChangeButton.ButtonComponent);
            var cadenceNode = navigation.Add(cadenceSourceView.ChangeButton.ButtonComponent);
            var controllableNode = navigation.Add(controllableSourceView.ChangeButton.ButtonComponent);
            var shiftingNode = navigation.Add(shiftingSourceView.ChangeButton.ButtonComponent);

            var saveNode = navigation.Add(saveAndCloseButton.ButtonComponent);

            titleNode.Left(remoteControllersNode ?? powerNode)
                .Right(powerNode)
                .Down(hrNode)
                .Up(saveNode);

            remoteControllersNode?.Left(powerNode)
                .Right(titleNode)
                .Down(hrNode)
                .Up(saveNode);

            speedNode
                .Left(titleNode)
                .Right(shiftingNode ?? controllableNode)
                .Down(helpNode ?? titleNode)
                .Up(powerNode);

            powerNode.Left(titleNode)
                .Right(hrNode)
                .Down(speedNode)
                .Up(remoteControllersNode ?? titleNode);

            hrNode.Left(powerNode)
                .Right(titleNode)
                .Down(cadenceNode)
                .Up(remoteControllersNode ?? titleNode);

            cadenceNode.Left(powerNode)
                .Right(titleNode)
                .Down(controllableNode)
                .Up(hrNode);

            controllableNode.Left(speedNode)
                .Right(titleNode)
                .Down(shiftingNode ?? saveNode)
                .Up(cadenceNode);

            shiftingNode?.Right(saveNode).Left(speedNode).Down(saveNode).Up(controllableNode);

            saveNode.Left(cadenceNode)
                .Right(titleNode)
                .Down(titleNode)
                .Up(shiftingNode ?? controllableNode);

            helpNode?.Right(saveNode).Left(speedNode).Down(titleNode).Up(speedNode);

            // Directional input starts on the power panel's change button.
            navigation.Default = powerNode;

            // Applies the links set above, so it must come after all Left/Right/Up/Down
            // assignments.
            navigation.UpdateTopology();
        }

        #endregion

        /// <summary>
        /// Wired to the title's remote controllers button; creates the UI Toolkit screen and pushes
        /// it on the screen stack.
        /// </summary>
        private static void ShowRemoteControllersScreen()
        {
            Screens.Push(UitkScreensManager.Instance.InstantiateScreen<RemoteControllersScreen>());
        }
    }
}
