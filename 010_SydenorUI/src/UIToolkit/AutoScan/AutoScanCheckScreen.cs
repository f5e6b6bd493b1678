/*
 * Runs the auto-scan check screen, which shows whether a BLE or ANT adapter is on before a trainer
 * scan and switches between a check view, a connected view and an error view. LoadViews queries
 * the UXML elements, wires the buttons to the controller made in CreateController, shows the check
 * panel and forces a first adapter evaluation. While the state is Check, Update polls the adapters
 * every frame, but cards and buttons are only restyled when the combined on/off result changes.
 * ShowConnectedView or ShowErrorView moves the screen out of Check, which ends the polling, and
 * each later visible change is followed by ReScan.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.AutoScan
{
    public class AutoScanCheckScreen : UitkScreen, IScaling<DashboardScaling>
    {
        /// <summary>
        /// Only Check is polled by Update; Connected and Error are entered through
        /// ShowConnectedView and ShowErrorView, and nothing in this class sets Check again.
        /// </summary>
        private enum State
        {
            Check,
            Connected,
            Error
        }

        private const string CardDisabledClass = "auto_scan_check-card--disabled";
        /// <summary>
        /// The adapter counts as on when at least one of these two interfaces reports On; other
        /// interfaces are ignored.
        /// </summary>
        private static readonly Backend.Device.ConnectionInterface[] Interfaces = { Backend.Device.ConnectionInterface.BLE, Backend.Device.ConnectionInterface.ANT };

        private AutoScanCheckScreenController controller;
        private State state;
        
        private VisualElement background;
        private VisualElement content;
        
        private VisualElement instructions;
        private Label titleLabel;
        private Label subtitleLabel;
        private VisualElement connectTrainerPanel;
        private VisualElement bottomWrapper;
        private VisualElement cards;
        private VisualElement card1;
        private VisualElement card2;
        private VisualElement card3;
        private Button startScanButton;
        private Button connectManuallyButton;
        private Button closeButton;
        
        private VisualElement connectedPanel;
        private Label deviceNameLabel;
        private Label connectedLabel;

        private VisualElement errorPanel;
        private Label errorMessageLabel;
        private Button errorManualButton;
        
        private DeviceSetManager deviceSetManager;
        /// <summary>
        /// Cached result of the last evaluation, compared in UpdateState so unchanged frames do
        /// nothing.
        /// </summary>
        private bool isAnyAdapterOn = false;
        /// <summary>
        /// Separates "never evaluated" from a cached false, so the first non-forced evaluation is
        /// not skipped just because the result matches the default false.
        /// </summary>
        private bool stateInitialized = false;
        
        public override string AnalyticName => "connect-trainer/auto-scan-check";

        /// <summary>
        /// Resolved when the close button is clicked, so the same button reports "error/close"
        /// after ShowErrorView and "close" while checking.
        /// </summary>
        private string CloseAnalyticsName => state switch
        {
            State.Connected => "connected/close",
            State.Error => "error/close",
            _ => "close"
        };

        private string ConnectManuallyAnalyticsName => state switch
        {
            State.Connected => "connected/connect-manually",
            _ => "connect-manually"
        };

        protected override void Awake()
        {
            base.Awake();
            // UpdateState returns early while this is null.
            deviceSetManager = IoC.Get<DeviceSetManager>();
        }

        protected override UitkScreenController CreateController()
        {
            // Keeps the controller in a field because the click handlers wired in LoadViews and
            // OnEscape call it.
            return controller = gameObject.AddComponent<AutoScanCheckScreenController>();
        }

        public override void OnEscape() 
        {
            controller.Close();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            background = root.AssertQ("ScreenBackground");
            content = root.AssertQ("Content");
            
            instructions = content.AssertQ("Instructions");
            titleLabel = instructions.AssertQ<Label>("Title");
            subtitleLabel = instructions.AssertQ<Label>("Subtitle");
            
            connectTrainerPanel = content.AssertQ("ConnectTrainerPanel");
            bottomWrapper = root.AssertQ("BottomWrapper");
            cards = connectTrainerPanel.AssertQ("Cards");
            card1 = cards.AssertQ("Card1");
            card2 = cards.AssertQ("Card2");
            card3 = cards.AssertQ("Card3");
            
            closeButton = root.AssertQ<Button>("CloseButton");
            // A lambda rather than a fixed string, so the analytics name reflects the state at
            // click time.
            closeButton.Clicked(controller.Close, () => CloseAnalyticsName);
            
            startScanButton = root.AssertQ<Button>("StartScanButton");
            startScanButton.Clicked(controller.StartAutoscan, "start-scan");

            connectManuallyButton = root.AssertQ<Button>("ConnectManuallyButton");
            connectManuallyButton.Clicked(controller.SelectManually, () => ConnectManuallyAnalyticsName);

            connectedPanel = content.AssertQ("ConnectedPanel");
            deviceNameLabel = connectedPanel.AssertQ<Label>("DeviceNameLabel");
            connectedLabel = connectedPanel.AssertQ<Label>("ConnectedLabel");
            connectedLabel.text = I18n.Other.Get("deviceAutoConnectConnectedIndicator", true);

            errorPanel = root.AssertQ("ErrorPanel");
            errorManualButton = errorPanel.AssertQ<Button>("ErrorManualButton");

            errorManualButton.Clicked(controller.SelectManually, "error/select-manually");
            
            instructions.SetDisplay(true);
            connectTrainerPanel.SetDisplay(true);
            connectedPanel.SetDisplay(false);
            errorPanel.SetDisplay(false);

            // Forced so cards and buttons match the adapters right after loading; the forced path
            // skips ReScan.
            UpdateState(true);

            // DrawLine repaints with the cards' mesh, and geometry changes recheck the mobile
            // layout; the direct call covers a background that is already laid out.
            cards.generateVisualContent += DrawLine;
            root.RegisterCallback<GeometryChangedEvent>(_ => GeometryUpdate());
            
            GeometryUpdate();
        }

        protected override void Update()
        {
            base.Update();
            if (state == State.Check)
            {
                UpdateState();
            }
        }

        public void ShowConnectedView(string deviceName)
        {
            // Setting the state here stops Update from polling, so later adapter changes no longer
            // disable the buttons.
            state = State.Connected;

            connectTrainerPanel.SetDisplay(false);
            connectedPanel.SetDisplay(true);
            errorPanel.SetDisplay(false);
            
            deviceNameLabel.text = deviceName;

            // Clearing bindingPath unbinds the label, so it keeps the text set on the next line.
            titleLabel.bindingPath = null;
            titleLabel.text = I18n.Get("DeviceAutoConnectConnectedHeadline").ToUpper();

            subtitleLabel.bindingPath = null;
            subtitleLabel.text = I18n.Get("DeviceAutoConnectConnectedMessage");
            
            startScanButton.bindingPath = null;
            startScanButton.text = I18n.Get("DeviceAutoConnectButtonLetsStart").ToUpper();

            // The start button now leads to StartFirstRide with a connected analytics name, and
            // both buttons are enabled whatever the adapter state.
            startScanButton.Clicked(controller.StartFirstRide, "connected/start-first-ride");
            startScanButton.SetSoftEnabled(true);
            connectManuallyButton.SetSoftEnabled(true);
            ReScan();
        }
        
        public void ShowErrorView()
        {
            state = State.Error;
            
            // Hides the whole content and bottom wrapper rather than single panels, so the check
            // and connected views vanish together.
            content.SetDisplay(false);
            bottomWrapper.SetDisplay(false);
            
            connectedPanel.SetDisplay(false);
            errorPanel.SetDisplay(true);
            
            ReScan();
        }

        private void GeometryUpdate()
        {
            if (!background.IsLayouted())
                return;
            
            // Example: a resolved height of 800 adds "mobile-layout", and 1080 removes it; the
            // check is skipped until the background has a layout.
            background.EnableInClassList("mobile-layout", background.resolvedStyle.height < 960f);
        }

        /// <summary>
        /// Draws one straight line from the centre of Card1's badge to the centre of Card3's badge,
        /// behind the cards' content.
        /// </summary>
        private void DrawLine(MeshGenerationContext context)
        {
            if (!cards.IsLayouted())
                return;

            var painter = context.painter2D;
            painter.lineCap = LineCap.Butt;
            painter.lineWidth = 2f;
            painter.strokeColor = new Color32(111, 16, 231, 255);

            // Badge rects are in each card's own space; converting them to the cards element's
            // space puts both points in the coordinates of the mesh being drawn.
            var card1Badge = card1.ChangeCoordinatesTo(cards, card1.AssertQ("Badge").layout);
            var card3Badge = card3.ChangeCoordinatesTo(cards, card3.AssertQ("Badge").layout);
            
            painter.BeginPath();
            painter.MoveTo(card1Badge.center);
            painter.LineTo(card3Badge.center);
            painter.Stroke();
        }

        private void UpdateState(bool force = false)
        {
            if(deviceSetManager == null) return;

            // True if BLE or ANT is On; for example, BLE off and ANT On gives true.
            var anyAdapterOn = Interfaces.Any(i => deviceSetManager.DeviceAdapter.GetState(i) == Backend.Device.DeviceAdapterState.On);
            // Trace: the forced call from LoadViews caches false with both adapters off; later
            // frames with both off return here; once BLE turns on, the result differs, so
            // SetState(true) and ReScan run.
            if (!force && stateInitialized && isAnyAdapterOn == anyAdapterOn)
                return;
            
            isAnyAdapterOn = anyAdapterOn;
            stateInitialized = true;

            SetState(anyAdapterOn);
            
            // Only changes found by polling rescan; the forced call during LoadViews does not.
            if (!force)
                ReScan();
        }

        private void SetState(bool isAdapterOn)
        {
            // Null-conditional access lets this run even if the elements have not been queried
            // yet.
            card2?.EnableInClassList(CardDisabledClass, !isAdapterOn);
            card3?.EnableInClassList(CardDisabledClass, !isAdapterOn);

            // With no adapter on, both main buttons are soft-disabled and cards 2 and 3 get the
            // disabled class.
            startScanButton?.SetSoftEnabled(isAdapterOn);
            connectManuallyButton?.SetSoftEnabled(isAdapterOn);
        }
        
        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // The error view leaves only the manual button and close button reachable, and up and
            // down move between them.
            if (state == State.Error)
            {
                errorManualButton.Navigation(navigation)
                    .Up(closeButton)
                    .Down(closeButton);
            
                closeButton.Navigation(navigation)
                    .Down(errorManualButton);
            
                navigation.Default = errorManualButton;
                return;
            }
            
            // Left and right swap between the two main buttons, and up and down go to the close
            // button.
            startScanButton.Navigation(navigation)
                                .Left(connectManuallyButton)
                                .Right(connectManuallyButton)
                                .Up(closeButton)
                                .Down(closeButton);
            
            connectManuallyButton.Navigation(navigation)
                                    .Left(startScanButton)
                                    .Right(startScanButton)
                                    .Up(closeButton)
                                    .Down(closeButton);
            
            closeButton.Navigation(navigation)
                            .Up(startScanButton)
                            .Down(startScanButton);

            navigation.Default = startScanButton.Then(closeButton);
        }
    }
}
