/*
 * Overlay screen where the rider adjusts a pace partner's power in W/kg steps of 0.1 and sees the
 * resulting watts and power zone. Outside a ride, it also shows a simulated finish time and
 * average speed for the route. Init writes to elements that LoadViews queries, so it needs
 * LoadViews to have run first. Init starts route simulation preparation once, and each later
 * change through Set starts a delayed simulation pass that cancels the one before it. Closing
 * reports the adjusted value through RiderChanged only when it differs from the value given to
 * Init.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Training.Simulation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Training.PacePartnerRiders;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Threading;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.RideSettings.PacePartners
{
    using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    public class EditPacePartnerScreen : UitkScreen, IScaling<DashboardScaling>
    {
        private VisualElement backdrop;
        private Button backButton;
        private Button confirmButton;
        private ScrollView scrollView;
        private VisualElement bottomGradient;
        
        private VisualElement avatarImage;
        private Label partnerName;
        
        private TextField weightedPowerField;
        private Label estimatedTimeValue;
        private VisualElement estimatedTimeSpinner;
        private Label avgSpeedValue;
        private VisualElement avgSpeedValueSpinner;
        private Label powerValue;
        private Label zoneValue;
        
        private Button minusButton;
        private Button plusButton;
        
        private float riderWeight;
        /// <summary>
        /// Value passed to Init, compared with adjustedWkg in Close to decide whether RiderChanged
        /// fires.
        /// </summary>
        private float originalWkg;
        private float adjustedWkg;
        /// <summary>
        /// Stays null when Init runs with inRide true, which makes StartSimulation return before
        /// touching the time and speed rows.
        /// </summary>
        private Task<RoutePassSimulation> simulationTask;
        /// <summary>
        /// Replaced on each StartSimulation call, so an older pass still waiting sees its token
        /// cancelled and drops its result.
        /// </summary>
        private CancellationTokenSource simulationCts;
        private IUserZoneItemsContainer userZones;
        
        public Action<float> RiderChanged { get; set; }
        public override string AnalyticName => "pace-partner-edit";
        
        protected override bool ApplySafeRightOffset => true;

        protected override void Awake()
        {
            base.Awake();
            
            IsOverlayScreen = true;
        }

        public override void OnEscape()
        {
            Close();
        }

        public void Init(int routeId, int ppId, float weight, float wkg, bool inRide)
        {
            if (!inRide)
            {
                // Preparation runs in the background and is bound to the screen's destroy token.
                // StartSimulation awaits this same task on every change, so the route is prepared
                // once per Init.
                simulationTask = RoutePassSimulation.Prepare(routeId, destroyCancellationToken);
                simulationTask.AsyncCall();
            }
            else
            {
                // During a ride the time and speed rows are hidden as a whole, because
                // simulationTask stays null and their values would never be filled.
                estimatedTimeValue.parent.SetDisplay(false);
                avgSpeedValue.parent.SetDisplay(false);
            }
            
            userZones = IoC.Get<IUserProfileManager>().GetUserZones().GetZone(ZoneType.Power);
            riderWeight = weight;
            // Set reads riderWeight and userZones to compute watts and the zone, so both are
            // assigned before this call.
            Set(wkg);
            originalWkg = wkg;
            
            // Overwrites the text Set just wrote, so the first display uses the incoming wkg
            // rather than the rounded and clamped one, with watts rounded to a whole number.
            weightedPowerField.value = Units.FormatWkgParts(wkg).Item1;
            powerValue.text = Units.FormatPower(Mathf.RoundToInt(wkg * weight));
            
            var (imagePath, displayName) = PacePartnerRidersFactory.GetProfileData(ppId);

            avatarImage.style.backgroundImage = Resources.Load<Texture2D>(imagePath);
            partnerName.text = displayName;
        }

        public override void Close()
        {
            base.Close();
            
            // base.Close runs first, so the callback fires after the screen has closed. A
            // tolerance comparison is used because the values are floats.
            if (!Mathf.Approximately(originalWkg, adjustedWkg))
            {
                RiderChanged?.Invoke(adjustedWkg);
            }
        }

        private void Set(float wkg)
        {
            // Rounds to one decimal, then limits the value to 0.5–5.5. For example, 3.04 becomes
            // 3.0, 5.7 becomes 5.5 and 0.3 becomes 0.5. The rounding keeps repeated ±0.1 steps
            // from drifting.
            adjustedWkg = Mathf.Clamp(MathF.Round(wkg, 1), 0.5f, 5.5f);
            var power = adjustedWkg * riderWeight;

            weightedPowerField.value = Units.FormatWkgParts(adjustedWkg).Item1;
            powerValue.text = Units.FormatPower(power);

            // GetZone gives an index into Items. ElementAtOrDefault returns null when that index
            // is out of range, and then a null name goes to the label and the colour falls back to
            // white.
            var zoneItem = userZones.Items.ElementAtOrDefault(userZones.GetZone(power));
            
            zoneValue.SetTextOrHide(zoneItem?.Name);
            zoneValue.style.color = string.IsNullOrEmpty(zoneItem?.Color) 
                ? Color.white
                : ColorUtils.FromHex(zoneItem.Color);

            // Fire-and-forget, so each change restarts the simulation through StartSimulation's
            // own cancellation.
            StartSimulation(adjustedWkg).AsyncCall();
        }

        protected override void LoadViews()
        {
            base.LoadViews();
                    
            backdrop = root.AssertQ("Backdrop");
            backButton = root.AssertQ<Button>("BackButton");
            confirmButton = root.AssertQ<Button>("ConfirmButton");
            scrollView = root.AssertQ<ScrollView>("ScrollView");
            bottomGradient = root.AssertQ("Gradient");
                    
            var profileBox = scrollView.AssertQ("ProfileBox");
            avatarImage = profileBox.AssertQ("Avatar");
            partnerName = profileBox.AssertQ<Label>("Name");
            
            var weightedPowerBox = scrollView.AssertQ("WeightedPower");
            // Takes the first TextField in the box. Child picking is turned off so the field only
            // displays the value while the buttons change it.
            weightedPowerField = weightedPowerBox.AssertQ<TextField>();
            weightedPowerField.DeactivateChildrenPicking();
            minusButton = weightedPowerBox.AssertQ<Button>("MinusButton");
            plusButton = weightedPowerBox.AssertQ<Button>("PlusButton");
            
            var powerBox = scrollView.AssertQ("Power");
            powerValue = powerBox.AssertQ<Label>("Value");
            zoneValue = powerBox.AssertQ<Label>("Zone");
            
            var eta = scrollView.AssertQ("Eta");
            estimatedTimeValue = eta.AssertQ<Label>("Value");
            estimatedTimeSpinner = eta.AssertQ("Spinner");
            
            var avgSpeed = scrollView.AssertQ("AvgSpeed");
            avgSpeedValue = avgSpeed.AssertQ<Label>("Value");
            avgSpeedValueSpinner = avgSpeed.AssertQ("Spinner");

            // Each click steps from the current adjusted value, and Set clamps it, so further
            // clicks at 5.5 leave it at 5.5.
            minusButton.Clicked(() => Set(adjustedWkg - 0.1f));
            plusButton.Clicked(() => Set(adjustedWkg + 0.1f));

            // Both scrolling and layout changes re-evaluate whether the view sits at the bottom.
            scrollView.verticalScroller.valueChanged += _ => OnScroll();
            scrollView.RegisterCallback<GeometryChangedEvent>(_ => OnScroll());

            backdrop.Clicked(Close);
            backButton.Clicked(Close);
            confirmButton.Clicked(Close);
            
            // Rows start with their spinners visible. StartSimulation swaps them for a value or
            // "--" once a result arrives.
            estimatedTimeValue.SetDisplay(false);
            estimatedTimeSpinner.SetDisplay(true);
            avgSpeedValue.SetDisplay(false);
            avgSpeedValueSpinner.SetDisplay(true);

            ReScan();
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            
            navigation.Default = backButton;
            
            backButton.Navigation(navigation)
                .Down(minusButton)
                .Right(minusButton);
            
            minusButton.Navigation(navigation)
                .Up(backButton)
                .Right(plusButton)
                .Down(confirmButton);
            
            plusButton.Navigation(navigation)
                .Up(backButton)
                .Left(minusButton)
                .Down(confirmButton);
            
            confirmButton.Navigation(navigation)
                .Up(minusButton);
        }

        private async Task StartSimulation(float wkg)
        {
            // A null task means in-ride mode, where the rows are already hidden.
            if (simulationTask is null)
            {
                return;
            }

            estimatedTimeValue.SetDisplay(false);
            estimatedTimeSpinner.SetDisplay(true);
            avgSpeedValue.SetDisplay(false);
            avgSpeedValueSpinner.SetDisplay(true);
            
            // Cancels the pass started by an earlier change before creating a source for this one.
            simulationCts?.Cancel();
            simulationCts = new CancellationTokenSource();
            var token = simulationCts.Token;

            // Awaited again on every call. Once the task has completed, this returns the same
            // prepared simulation straight away.
            var simulation = await simulationTask;

            if (simulation is null)
            {
                // After the await the screen may no longer be attached to a panel, and then the
                // labels are left untouched.
                if (Panel != null)
                {
                    estimatedTimeValue.text = "--";
                    estimatedTimeValue.SetDisplay(true);
                    estimatedTimeSpinner.SetDisplay(false);

                    avgSpeedValue.text = "--";
                    avgSpeedValue.SetDisplay(true);
                    avgSpeedValueSpinner.SetDisplay(false);
                }
                
                return;
            }

            // A 250 ms delay that absorbs quick clicks. For example, with clicks at 0 and 100 ms,
            // the first call's token is cancelled at 100 ms, so it returns after the wait and only
            // the second call runs SimulatePass.
            await Task.Delay(250);
            
            if (token.IsCancellationRequested)
            {
                return;
            }
            
            var (timeSeconds, speedKmh) = await simulation.SimulatePass(wkg, token);

            // Checked again because a newer change or closing the screen may have come in while
            // the pass ran.
            if (token.IsCancellationRequested || Panel == null)
            {
                return;
            }
            
            estimatedTimeValue.text = TimeFormatter.Format(timeSeconds, TimeFormat.HoursMinutes);
            estimatedTimeValue.SetDisplay(true);
            estimatedTimeSpinner.SetDisplay(false);
            
            avgSpeedValue.text = Units.FormatSpeed(speedKmh, UnitSystem);
            avgSpeedValue.SetDisplay(true);
            avgSpeedValueSpinner.SetDisplay(false);
        }

        private void OnScroll()
        {
            // True when less than one pixel of scrollable content remains below the viewport. For
            // example, with content 1000 high, viewport 400 and offset 599.5, the remainder is
            // 0.5, so the view counts as at the bottom.
            var isOnBottom = scrollView.contentContainer.layout.height
                             - scrollView.contentRect.height
                             - scrollView.scrollOffset.y
                             < 1.0f;

            // Toggles the "top-separator" class on the bottom gradient to match the bottom state.
            bottomGradient.EnableInClassList("top-separator", isOnBottom);
        }
    }
}
