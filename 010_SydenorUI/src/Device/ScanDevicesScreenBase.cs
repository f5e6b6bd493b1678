/*
 * Builds the device scan screen: a title bar, the scanned-device list on the left, the
 * selected-device panel on the right, a continue button and, for subclasses that call
 * CreateSupportButtons, a help button. Platform subclasses supply the selected-device panel
 * through CreateSelectedDeviceView. The added ScanDevicesScreenController owns the scanning and
 * connection logic, and Initialize wires it to the list and panel controllers. Keyboard and remote
 * navigation is a graph of UINavigation nodes that UpdateNavigation clears and rebuilds whenever
 * the list rows, the connecting state or the visibility of panel buttons change.
 */
using System.Collections;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Utils;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Sydenor.UI.Device
{
    public abstract class ScanDevicesScreenBase : BaseScreen, IScaling<DashboardScaling> 
    {
        /// <summary>
        /// Overlay that covers the whole screen while a device connects; while it is active, escape
        /// and navigation go only to its cancel button.
        /// </summary>
        protected UIWaitingIndicatorView connectingIndicator;
        protected DevicesTitleView TitleView;
        protected SelectedDeviceViewBase SelectedDeviceView;
        protected ScanListView ScannedDevicesListView;
        protected SimpleButton continueButton;
        protected SimpleButton helpButton;

        /// <summary>
        /// Gap kept below the continue button and subtracted from the panel height.
        /// </summary>
        protected const int BottomInset = 40;
        protected const int SideInset = 40;

        UINavigation navigation;
        /// <summary>
        /// Row count of the list content seen on the last Update; it starts at 0, so the first
        /// Update that finds any rows triggers a rebuild.
        /// </summary>
        int itemCount;
        
        /// <summary>
        /// Called once from Initialize; LayoutChildren sizes and places the returned panel the same
        /// way as the list.
        /// </summary>
        public abstract SelectedDeviceViewBase CreateSelectedDeviceView();
        /// <summary>
        /// Shared size of the list and the selected-device panel: 680 wide, with the height taken
        /// from the screen minus the title, the bottom inset and a further 106. For example, a
        /// 1030-high screen with a 100-high title gives 680 by 784.
        /// </summary>
        protected Vector2 PanelSize => new Vector2(680, Height - TitleView.Height - BottomInset - 106);
        public ScanDevicesScreenController Controller { get; private set; }
        Vector2Int? IScaling.MinimumReferenceResolution => new Vector2Int(1400, 1030);
        
        /// <summary>
        /// Picks the desktop, mobile or tvOS subclass through the generic CreateScreen, then passes
        /// the source type to the controller. The controller forwards it to the list and panel
        /// controllers that Initialize assigns, and the list's data source rejects a second type,
        /// so this runs once per screen.
        /// </summary>
        public static ScanDevicesScreenBase CreateScreen(Backend.Device.DeviceSourceType type)
        {
            var result = CreateScreen<ScanDevicesScreenBase, PlatformSpecific.ScanDevicesScreenDesktop, PlatformSpecific.ScanDevicesScreenMobile, PlatformSpecific.ScanDevicesScreenTvOS>();
            result
                .Controller.SetSourceType(type);
            return result;
        }

        protected override void Awake()
        {
            base.Awake();
            // Added in Awake so that Controller exists before Initialize hands it the list and
            // panel controllers.
            Controller = AddComponent<ScanDevicesScreenController>();
        }

        protected override void Start()
        {
            base.Start();
            // Builds the first navigation graph after Initialize has created every button that the
            // graph refers to.
            UpdateNavigation();
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            CloseOnEscape = true;
            
            TitleView = UIRect.Create<DevicesTitleView>(transform,"TitleView");
            TitleView.SetTitle(Backend.Translation.I18n.Settings.Get("connectSensor"));
            TitleView.CloseButtonAction = Close;
            TitleView.CloseButton.GetAnalytics().Init("ScanDevices_ExitScreen", "ScanDevicesScreen_CloseButton");

            // Remote controllers button has its own special UI
            TitleView.Controller.ShowRemoteControllersButton(false);

            // Scanned devices list view
            ScannedDevicesListView = UIRect.Create<ScanListView>(transform,"ScannedDevicesListView");
            ScannedDevicesListView.MaskChildren = true;
            ScannedDevicesListView.BackgroundColor = Colors.Design3.Background.Canvas;
            // Shares the list's controller so that the screen controller can subscribe to its
            // connection events in Start.
            Controller.ScanListViewController = ScannedDevicesListView.Controller;
            

            // Selected device view
            SelectedDeviceView = CreateSelectedDeviceView();
            SelectedDeviceView.name = "SelectedDeviceView";
            // Disconnecting goes through TryDisconnectDevice, which can refuse during an online
            // race instead of removing the device.
            SelectedDeviceView.DisconnectButtonAction = Controller.TryDisconnectDevice;
            Controller.SelectedDeviceViewController = SelectedDeviceView.Controller;
            SelectedDeviceView.Controller.ShowCalibrationScreenAction = Controller.NavigateToCalibrationScreen;
            SelectedDeviceView.Controller.ShowTrainerSelectionScreenAction = Controller.NavigateToTrainerSelectionScreen;
            SelectedDeviceView.Controller.ShowDebugScreenAction = Controller.NavigateToDebugScreen;

            connectingIndicator = UIRect.Create<UIWaitingIndicatorView>(transform);
            connectingIndicator.BackgroundColor = Colors.Design3.Background.Canvas;
            connectingIndicator.SpinnerColor = Colors.Design3.Background.Subtle;
            // Targets the screen itself, so the overlay covers the whole screen and not just a
            // child view.
            connectingIndicator.SetTarget(this);
            
            // Pressing continue only closes the screen; the controller sets the button's
            // visibility every frame from whether a device is connected.
            continueButton = ButtonFactory.Design3.Create(transform,"continueButton", ButtonStyles.Accent.Large, Backend.Translation.I18n.General.Get("continueButton"), null, true, Close);
            continueButton.GetAnalytics().Init("ScanDevices_Continue", "ScanDevicesScreen_ContinueButton");

            ScannedDevicesListView.OnValueChanged.AddListener(_ =>
            {
                UpdateNavigation();
            });

            // The rebuild waits one frame so that it reads button visibility after the panel has
            // applied the device change.
            SelectedDeviceView.Controller.DeviceChangedAction = () =>
            {
                StartCoroutine(UpdateNavigationInNextFrame());
            };

            SelectedDeviceView.DisplayAllButtonVisibilityChanged = UpdateNavigation;
            
            // Added after every view it will point at exists; UpdateNavigation returns early while
            // it is disabled.
            navigation = AddComponent<UINavigation>();
        }

        protected override void LayoutChildren() {
            base.LayoutChildren();

            TitleView.Width = Width;

            ScannedDevicesListView.Size = PanelSize;
            SelectedDeviceView.Size = PanelSize;

            // The list's right edge and the panel's left edge sit 10 either side of centre,
            // leaving a 20 gap; at width 1400 the list ends at 690 and the panel starts at 710.
            ScannedDevicesListView.Right = Width * 0.5f - 10;
            ScannedDevicesListView.Top = TitleView.Height;

            SelectedDeviceView.Left = Width * 0.5f + 10;
            SelectedDeviceView.Top = TitleView.Height;

            continueButton.Right = Width - SideInset;
            continueButton.Bottom = Height - BottomInset;
        }

        protected override void Update()
        {
            base.Update();

            // Rebuilds navigation whenever the number of rows changes, so that newly scanned
            // devices become reachable.
            if (itemCount != ScannedDevicesListView.Content.transform.childCount)
            {
                UpdateNavigation();
                itemCount = ScannedDevicesListView.Content.transform.childCount;
            }
        }

        /// <summary>
        /// Each optional button becomes a node only if it is active in the hierarchy, and is null
        /// otherwise. The ?? chains pick the nearest existing neighbour in a fixed order of
        /// preference. The close button is always added, so any chain that ends in nodeClose always
        /// resolves.
        /// </summary>
        public void UpdateNavigation() {
            if (!navigation.enabled)
            {
                return;
            }
            
            // Remove all navigation objects.
            navigation.Clear();
            
            // While connecting, the cancel button is the only node and the default focus, so
            // nothing behind the overlay can be reached.
            if(connectingIndicator.Active)
            {
                var navButton = navigation.Add(connectingIndicator.CancelButton.ButtonComponent);
                navigation.Default = navButton;
                navigation.UpdateTopology();
                return;
            }

            var nodeDisplayAll = SelectedDeviceView.DisplayAllButton.ActiveInHierarchy ? navigation.Add(SelectedDeviceView.DisplayAllButton.ButtonComponent) : null;
            var nodeClose = navigation.Add(TitleView.CloseButton.ButtonComponent);
            
            // Right side
            var nodeCalibrate = SelectedDeviceView.CalibrationButton.ActiveInHierarchy ? navigation.Add(SelectedDeviceView.CalibrationButton.ButtonComponent) : null;
            var nodeTrainerChange = SelectedDeviceView.ChangeTrainerButton.ActiveInHierarchy ? navigation.Add(SelectedDeviceView.ChangeTrainerButton.ButtonComponent) : null;
            var nodeVirtualShifting = SelectedDeviceView.VirtualShiftingSwitch?.ActiveInHierarchy == true ? navigation.Add(SelectedDeviceView.VirtualShiftingSwitch.ToggleComponent) : null;
            var nodeDisconnect = SelectedDeviceView.DisconnectButton.ActiveInHierarchy ? navigation.Add(SelectedDeviceView.DisconnectButton.ButtonComponent) : null;
            var nodeDebug = SelectedDeviceView.DebugButton.ActiveInHierarchy ? navigation.Add(SelectedDeviceView.DebugButton.ButtonComponent) : null;

            // helpButton stays null unless CreateSupportButtons ran; the Unity object check covers
            // that case and a destroyed button.
            var nodeHelp = helpButton && helpButton.ActiveInHierarchy ? navigation.Add(helpButton.ButtonComponent) : null;
            var nodeContinue = continueButton.ActiveInHierarchy ? navigation.Add(continueButton.ButtonComponent) : null;
            
            // Returns nodes for the list rows plus bottom and top entry points, which the
            // fallbacks below treat as possibly null.
            var (nodesList, nodeListBottom, nodeListTop) = NavigationNodesFactory.GetListNodes(navigation, ScannedDevicesListView);

            // Example: with only the disconnect and debug buttons visible, the first right-side
            // node is debug and the first bottom node is disconnect.
            var firstNodeOnRightSide = nodeTrainerChange ?? nodeCalibrate ?? nodeVirtualShifting ?? nodeDebug ?? nodeDisconnect ?? nodeDisplayAll ?? nodeClose;
            var lastNodeOnLeftSide = nodeDisplayAll ?? firstNodeOnRightSide ?? nodeListBottom;
            var firstNodeOnBottomSide = nodeDisplayAll ?? nodeTrainerChange ?? nodeCalibrate ?? nodeDisconnect ?? nodeDebug ?? nodeContinue ?? nodeListBottom;

            // The close button acts as the hub; moving right from it enters the list at its
            // bottom, or the right side if the list gives no node.
            nodeClose
               .Left(lastNodeOnLeftSide)
               .Right(nodeListBottom ?? firstNodeOnRightSide)
               .Down(firstNodeOnBottomSide)
               .Up(nodeDisplayAll ?? nodeContinue ?? nodeDisconnect ?? nodeDebug ?? nodeClose);

            nodeCalibrate?.Left(nodeListBottom).Right(nodeClose).Down(nodeTrainerChange ?? nodeDisconnect).Up(nodeClose);
            nodeTrainerChange?.Left(nodeListBottom).Right(nodeClose).Down(nodeDisconnect).Up(nodeCalibrate ?? nodeClose);
            nodeVirtualShifting?.Left(nodeListBottom).Right(nodeClose).Down(nodeDisconnect).Up(nodeTrainerChange ?? nodeCalibrate ?? nodeClose);
            nodeDisconnect?.Left(nodeDebug ?? nodeListBottom).Right(nodeClose).Down(nodeContinue ?? nodeClose).Up(nodeVirtualShifting ?? nodeTrainerChange ?? nodeCalibrate ?? nodeClose);
            nodeDisplayAll?.Left(nodeListBottom).Right(nodeClose).Up(nodeClose);
            nodeDebug?.Left(nodeListBottom).Right(nodeDisconnect).Down(nodeContinue).Up(nodeClose);
            nodeHelp?.Left(nodeListBottom).Right(nodeDisplayAll ?? nodeContinue ?? nodeDisconnect).Down(nodeClose).Up(nodeListTop ?? nodeClose);
            nodeContinue?.Left(nodeDisconnect).Right(nodeClose).Down(nodeClose).Up(nodeDisconnect);

            // Connects the list rows to their neighbours outside the list: the close button, the
            // first right-side node and the help button.
            NavigationNodesFactory.CreateListNavigation(nodesList, nodeClose, firstNodeOnRightSide ?? nodeClose, nodeHelp);
            
            // Focus starts on the close button after every rebuild.
            navigation.Default = nodeClose;
            navigation.UpdateTopology();
        }

        /// <summary>
        /// Escape cancels a connection in progress instead of closing the screen.
        /// </summary>
        public override void OnEscape() {
            if (connectingIndicator.Active) {
                Controller.CancelConnectingToDevice();
            } else {
                base.OnEscape();
            }
        }
        
        public virtual void ShowConnectingProgress(bool connecting)
        {
            if (connecting) {
                // Moved to the last sibling so it draws above the list and panel. Its cancel
                // button is then focused, and the final UpdateNavigation reduces the graph to that
                // button.
                connectingIndicator.SetAsLastSibling();
                connectingIndicator.Show(Controller.CancelConnectingToDevice);
                connectingIndicator.SetLabel(Backend.Translation.I18n.Settings.Get("devicesConnecting"));
                
                connectingIndicator.CancelButton.ButtonComponent.Select();
            } else {
                connectingIndicator.Hide();
            }
            UpdateNavigation();
        }

        public void ShowContinueButton(bool active)
        {
            continueButton.Active = active;
        }

        /// <summary>
        /// Subclasses call this to add the help button, which UpdateNavigation links only when it
        /// exists; LayoutChildren here does not position it.
        /// </summary>
        protected void CreateSupportButtons()
        {
            helpButton = ButtonFactory.Design3.Create(transform,                                 
                "helpButton", 
                ButtonStyles.Tertiary.Large, 
                Backend.Translation.I18n.Settings.Get("helpButton"), 
                Resources.Load<Sprite>("Images/Design3/icon-book-open"), 
                true,
                () => UIUtils.OpenUrl("https://support.example/get-started"));
            
            helpButton.GetAnalytics().Init("ScanDevices_Help", "ScanDevicesScreen_HelpButton");
        }
        /// <summary>
        /// Coroutine that yields one frame before it rebuilds navigation.
        /// </summary>
        IEnumerator UpdateNavigationInNextFrame()
        {
            yield return null;
            UpdateNavigation();
        }
    }
}
