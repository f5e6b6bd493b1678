/*
 * Builds a device debug screen with a title bar, a device info label, power and slope step buttons
 * with their readouts, virtual gear buttons with a gear label, and a priorities label. Every
 * button click forwards to the DebugScreenController added in Awake, which owns the target values
 * and pushes display strings back through the Set methods. Initialize creates the children and
 * wires navigation, and LayoutChildren then positions them around the screen's centre and relative
 * to each other, reading the sizes set during creation. SetDeviceInfo and SetPriorities resize
 * their labels and request a new layout because their text length varies.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class DebugScreen : BaseScreen
    {
        /// <summary>
        /// Height given to the title view; the info label's Top of 120 in LayoutChildren starts
        /// below it.
        /// </summary>
        private const int TitleHeight = 99;

        private DevicesTitleView titleView;

        private UILabel deviceInfoLabel;

        private UIButton powerPlusButton;
        private UIButton powerMinusButton;
        private UILabel targetPowerLabel;
        private UILabel currentPowerLabel;

        private UIButton slopePlusButton;
        private UIButton slopeMinusButton;
        private UILabel targetSlopeLabel;

        private UIButton gearPlusButton;
        private UIButton gearMinusButton;
        private UILabel targetGearLabel;

        private UILabel prioritiesLabel;

        /// <summary>
        /// Receives every button press; assigned once in Awake and read by the click lambdas built
        /// in Initialize.
        /// </summary>
        public DebugScreenController Controller { get; private set; }

        private UINavigation navigation;

        protected override void Awake()
        {
            base.Awake();
            // Adding the controller as a component lets its Start fetch this screen back with
            // GetComponent<DebugScreen>.
            Controller = AddComponent<DebugScreenController>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            CreateBackgroundImage();

            CloseOnEscape = true;
            
            titleView = UIRect.Create<DevicesTitleView>(transform, "titleView");
            titleView.SetTitle("Device Debug");
            titleView.CloseButtonAction = Close;
            titleView.Height = TitleHeight;
            titleView.Controller.ShowRemoteControllersButton(false);
            
            deviceInfoLabel = LabelFactory.Create(transform);
            deviceInfoLabel.name = "deviceInfoLabel";
            deviceInfoLabel.Alignment = TextAnchor.MiddleLeft;
            
            // Each power click changes the controller's target by 10 W; the power pair uses green
            // for minus and orange for plus, while the gear pair below swaps those colours.
            powerMinusButton = ButtonFactory.CreateGreen(transform, "-10 W");
            powerMinusButton.name = "powerMinusButton";
            powerMinusButton.Size = new Vector2(200, 100);
            powerMinusButton.Label.FontSize = 36;
            powerMinusButton.OnClick.AddListener(() => { Controller.AddPower(-10); });
            powerPlusButton = ButtonFactory.CreateOrange(transform, "+10 W");
            powerPlusButton.name = "powerPlusButton";
            powerPlusButton.Size = new Vector2(200, 100);
            powerPlusButton.Label.FontSize = 36;
            powerPlusButton.OnClick.AddListener(() => { Controller.AddPower(10); });
            // Current and target power labels are both 150x50; LayoutChildren puts target just
            // left of the centre line and current just right of it.
            currentPowerLabel = LabelFactory.Create(transform, 36);
            currentPowerLabel.name = "currentPowerLabel";
            currentPowerLabel.Alignment = TextAnchor.MiddleCenter;
            currentPowerLabel.Size = new Vector2(150, 50);
            
            targetPowerLabel = LabelFactory.Create(transform, 36);
            targetPowerLabel.name = "targetPowerLabel";
            targetPowerLabel.Alignment = TextAnchor.MiddleCenter;
            targetPowerLabel.Size = new Vector2(150, 50);
            
            slopeMinusButton = ButtonFactory.CreateGreen(transform, "-1%");
            slopeMinusButton.name = "slopeMinusButton";
            slopeMinusButton.Size = new Vector2(200, 100);
            slopeMinusButton.Label.FontSize = 36;
            // Slope steps are fractions, so -0.01 is the one percent shown on the label; the
            // controller multiplies by 100 when it formats the readout.
            slopeMinusButton.OnClick.AddListener(() => { Controller.AddSlope(-0.01); });
            slopePlusButton = ButtonFactory.CreateOrange(transform, "+1%");
            slopePlusButton.name = "slopePlusButton";
            slopePlusButton.Size = new Vector2(200, 100);
            slopePlusButton.Label.FontSize = 36;
            slopePlusButton.OnClick.AddListener(() => { Controller.AddSlope(0.01); });
            targetSlopeLabel = LabelFactory.Create(transform, 36);
            targetSlopeLabel.name = "targetSlopeLabel";
            targetSlopeLabel.Alignment = TextAnchor.MiddleCenter;
            targetSlopeLabel.Size = new Vector2(100, 100);
            
            gearMinusButton = ButtonFactory.CreateOrange(transform, "-");
            gearMinusButton.name = "gearMinusButton";
            gearMinusButton.Size = new Vector2(100, 100);
            gearMinusButton.Label.FontSize = 36;
            // Minus maps to the controller's DecreaseGearRation, which applies GearHarder, and
            // plus maps to IncreaseGearRation, which applies GearEasier.
            gearMinusButton.OnClick.AddListener(() => { Controller.DecreaseGearRation(); });
            gearPlusButton = ButtonFactory.CreateGreen(transform, "+");
            gearPlusButton.name = "gearPlusButton";
            gearPlusButton.Size = new Vector2(100, 100);
            gearPlusButton.Label.FontSize = 36;
            gearPlusButton.OnClick.AddListener(() => { Controller.IncreaseGearRation(); });
            targetGearLabel = LabelFactory.Create(transform);
            targetGearLabel.name = "targetGearLabel";
            targetGearLabel.Alignment = TextAnchor.MiddleCenter;
            // The 600 px width is wider than the 100 px gear buttons; LayoutChildren centres it on
            // the minus button's X.
            targetGearLabel.Size = new Vector2(600, 100);

            prioritiesLabel = LabelFactory.Create(transform);
            prioritiesLabel.name = "prioritiesLabel";
            prioritiesLabel.Alignment = TextAnchor.MiddleLeft;
            
            // Runs last because it registers the buttons created above, including the title view's
            // close button.
            InitializeNavigation();
        }

        protected override void LayoutChildren()
        {
            // Rows are placed around the horizontal centre line Height * 0.5: the power row ends
            // 50 px above it and the slope row starts 50 px below it.
            base.LayoutChildren();
            
            titleView.Width = Width;
            
            // info

            deviceInfoLabel.CenterX = Width * 0.5f;
            deviceInfoLabel.Top = 120;
            // Fills the band from Top 120 down to the top of the power row: with Height 1000 and a
            // 50 px power label, 500 - 50 - 50 - 120 = 280. This overrides the height TrimSize set
            // in SetDeviceInfo.
            deviceInfoLabel.Height = Height * 0.5f - 50 - targetPowerLabel.Height - 120f;

            // power
            targetPowerLabel.Right = Width * 0.5f;
            // Target power ends exactly at the centre so the two power readouts meet at Width *
            // 0.5, and the buttons then attach to their outer edges.
            targetPowerLabel.Bottom = Height * 0.5f - 50;
            currentPowerLabel.Left = targetPowerLabel.Right;
            currentPowerLabel.CenterY = targetPowerLabel.CenterY;
            powerMinusButton.Right = targetPowerLabel.Left;
            powerMinusButton.CenterY = targetPowerLabel.CenterY;
            powerPlusButton.Left = currentPowerLabel.Right;
            powerPlusButton.CenterY = currentPowerLabel.CenterY;

            // slope
            targetSlopeLabel.CenterX = Width * 0.5f;
            targetSlopeLabel.Top = Height * 0.5f + 50;
            // Slope buttons share the power buttons' outer edges, so each minus and each plus
            // button lines up vertically.
            slopeMinusButton.Right = powerMinusButton.Right;
            slopeMinusButton.CenterY = targetSlopeLabel.CenterY;
            slopePlusButton.Left = powerPlusButton.Left;
            slopePlusButton.CenterY = targetSlopeLabel.CenterY;

            // gear
            gearPlusButton.Left = powerPlusButton.Right + 50;
            // Gear plus sits 50 px right of power plus on the power row, and gear minus 50 px
            // right of slope plus on the slope row.
            gearPlusButton.CenterY = powerPlusButton.CenterY;
            gearMinusButton.Left = slopePlusButton.Right + 50;
            gearMinusButton.CenterY = slopePlusButton.CenterY;
            
            targetGearLabel.CenterX = gearMinusButton.CenterX;
            // Centres the label in the gap between the two gear buttons: with Height 1000, plus
            // Bottom is 475 and minus Top is 550, giving 475 + 75 * 0.5 = 512.5.
            targetGearLabel.CenterY = gearPlusButton.Bottom + (gearMinusButton.Top - gearPlusButton.Bottom) * 0.5f;
            
            prioritiesLabel.CenterX = Width * 0.5f;
            // Keeps the priorities list 20 px above the bottom edge whatever its trimmed height.
            prioritiesLabel.Bottom = Height - 20;
        }

        public void SetDeviceInfo(string info)
        {
            // TrimSize fits the label to the new text and NeedsLayoutChildren re-runs
            // LayoutChildren so it is centred again.
            deviceInfoLabel.Text = info;
            deviceInfoLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public void SetCurrentPower(string power)
        {
            currentPowerLabel.Text = power;
        }

        public void SetTargetPower(string power)
        {
            targetPowerLabel.Text = power;
        }

        public void SetTargetSlope(string power)
        {
            targetSlopeLabel.Text = power;
        }

        public void SetTargetGear(int index, double ratio)
        {
            // The ratio uses default double formatting; the controller calls this every frame
            // while a shifting controller exists.
            targetGearLabel.Text = $"Gear index: {index} - ratio: {ratio}";
        }

        public void ShowVirtualGears(bool show)
        {
            // All three gear controls are hidden or shown together.
            gearMinusButton.Hidden = !show;
            gearPlusButton.Hidden = !show;
            targetGearLabel.Hidden = !show;
        }

        public void SetPriorities(string priorities)
        {
            // Requesting layout after TrimSize keeps the bottom anchor correct when the number of
            // listed lines changes.
            prioritiesLabel.Text = priorities;
            prioritiesLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        /// <summary>
        /// Builds the directional focus graph over close, power and slope buttons; the gear buttons
        /// are not added to it.
        /// </summary>
        private void InitializeNavigation()
        {
            navigation = AddComponent<UINavigation>();
            // If the added component is disabled, no nodes are registered and the screen has no
            // navigation graph.
            if (!navigation.enabled)
            {
                return;
            }

            var closeNode = navigation.Add(titleView.CloseButton.ButtonComponent);
            var powerMinusNode = navigation.Add(powerMinusButton.ButtonComponent);
            var powerPlusNode = navigation.Add(powerPlusButton.ButtonComponent);
            var slopeMinusNode = navigation.Add(slopeMinusButton.ButtonComponent);
            var slopePlusNode = navigation.Add(slopePlusButton.ButtonComponent);

            // Down from close enters at power plus; both power buttons lead Up back to close and
            // Down to the slope button under them.
            closeNode.Down(powerPlusNode);
            powerMinusNode.Down(slopeMinusNode).Up(closeNode).Right(powerPlusNode);
            powerPlusNode.Down(slopePlusNode).Up(closeNode).Left(powerMinusNode);
            slopeMinusNode.Up(powerMinusNode).Right(slopePlusNode);
            slopePlusNode.Up(powerPlusNode).Left(slopeMinusNode);

            // Focus starts on close, and UpdateTopology is called only after every link has been
            // set.
            navigation.Default = closeNode;
            navigation.UpdateTopology();
        }
    }
}
