/*
 * Runs the main ride-screen widget: a large main value with an average below it, a power zone bar,
 * a target power line and one or two rows of user-chosen indicators. Init stores the screen
 * variant and route, builds the indicators from the saved customization for that variant, and
 * starts a 100 ms SparseUpdate that refreshes every part from the current rider. SetTraining and
 * SetRider swap the rider and rebuild zones and indicators. The customization hooks rebuild after
 * edits or resets. In mock mode the same layout is filled with sample values instead of rider
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Device;
using Sydenor.UI.Training.Customization;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Common;
using Sydenor.UI.UIToolkit.Training.Customization;
using Sydenor.UI.UIToolkit.Training.Main.Customize;
using Sydenor.UI.Workout.Training;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Main
{
    public class MainWidget : BaseMainInfoWidget, ICustomizableEditation, ICustomizableAffected, ICustomizableMock
    {
        /// <summary>
        /// Indicators now on screen; every ReloadIndicators recreates them, and SparseUpdate
        /// refreshes them.
        /// </summary>
        readonly List<MainWidgetIndicators.Indicator> indicatorItems = new();
        readonly MainWidgetIndicators indicators;
        readonly MainWidgetTargetPowerLine targetPowerLine;

        readonly VisualElement mainValueBox;
        readonly Label mainValueLabel;

        readonly VisualElement secondaryValueBox;
        readonly Label secondaryValueTitle;
        readonly Label secondaryValueLabel;
        readonly VisualElement indicatorLine1;
        readonly VisualElement indicatorLine2;

        RideScreenVariant rideScreenVariant;
        SydenorRider rider;
        RouteDetail routeDetail;

        /// <summary>
        /// Time.time of the last main value refresh. Resetting it to 0 lets the next
        /// UpdateMainIndicator run.
        /// </summary>
        float lastMainIndicatorUpdate;
        /// <summary>
        /// Set only by MockInit. It switches grade profile setup and SparseUpdate to sample values.
        /// </summary>
        bool mockMode;

        /// <summary>
        /// Also true when there is no rider, since null is not a RealRider.
        /// </summary>
        bool IsSpectating => rider is not RealRider;

        public Action OnCustomizeReload { get; set; }

        public MainWidget(VisualElement root, MainWidgetIndicators indicators) : base(root)
        {
            this.indicators = indicators;

            mainValueBox = root.AssertQ("MainValue");
            mainValueIcon = mainValueBox.AssertQ<Image>("Icon");
            mainValueLabel = mainValueBox.AssertQ<Label>("Label");

            zoneLine = root.AssertQ("ZoneLine");
            zoneTemplate = zoneLine.Children().First().GetTemplate();
            targetPowerLine = new MainWidgetTargetPowerLine(root.AssertQ("TargetPowerLine"), zoneLine);

            secondaryValueBox = root.AssertQ("AdditionalValue");
            secondaryValueTitle = secondaryValueBox.AssertQ<Label>("Label");
            secondaryValueLabel = secondaryValueBox.AssertQ<Label>("Value");

            var customizables = root.AssertQ("Customizables");
            indicatorLine1 = customizables.Q("FirstLine");
            indicatorLine2 = customizables.Q("SecondLine");
        }

        /// <summary>
        /// Indicators are built before a rider is known; SetRider rebuilds them once one arrives.
        /// workoutEffortController may be null, as in mock mode.
        /// </summary>
        public void Init(RideScreenVariant variant, RouteDetail routeToSet, WorkoutEffortController workoutEffortController = null)
        {
            rideScreenVariant = variant;
            routeDetail = routeToSet;

            targetPowerLine.Init(workoutEffortController);

            ReloadIndicators();
            LoadZones();

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// A null training clears the rider. The target power line receives the training only as a
        /// WorkoutTraining, so other training types pass null.
        /// </summary>
        public void SetTraining(IRealRiderTraining<BaseRouteRider> newTraining)
        {
            SetRider(newTraining?.MainRider);
            targetPowerLine.SetTraining(newTraining as WorkoutTraining, rideScreenVariant);
        }

        public void SetRider(SydenorRider riderToSet)
        {
            rider = riderToSet;
            // Zones load before the rebuild, and the rebuild hands the new rider to any grade
            // profile indicator.
            LoadZones();
            ReloadIndicators();
        }

        public void HighlightValues(IReadOnlyList<UiSydenorAttribute> attributesToHighlight)
        {
            // The main box is highlighted for Power whatever main indicator type it shows.
            mainValueBox.EnableInClassList("highlight", attributesToHighlight.Contains(UiSydenorAttribute.Power));
            indicatorItems.ForEach(x => x.Root.EnableInClassList("highlight", attributesToHighlight.Contains(x.HighlightingAttribute)));
        }


        void ReloadIndicators()
        {
            currentIndicatorType = customizationManager.GetMainWidget(rideScreenVariant).MainIndicatorType;
            mainValueIcon.vectorImage = Resources.Load<VectorImage>(currentIndicatorType.GetIconPath());
            mainValueLabel.style.fontSize = GetMainIndicatorFontSize(currentIndicatorType);
            secondaryValueTitle.SetDisplay(currentIndicatorType.HasAvgValue());
            lastMainIndicatorUpdate = 0;

            var selectedIndicators = customizationManager.GetMainWidget(rideScreenVariant).SelectedIndicators;
            indicatorItems.Clear();

            indicatorLine1.Clear();
            indicatorLine2.Clear();
            // The first row shows once there is any indicator; the second only when there are more
            // than three.
            indicatorLine1.SetDisplay(selectedIndicators.Count > 0);
            indicatorLine2.SetDisplay(selectedIndicators.Count > 3);

            for (int i = 0; i < selectedIndicators.Count; i++)
            {
                var ind = indicators.CreateIndicator(selectedIndicators[i]);
                ind.Root.AddToClassList("indicator");
                indicatorItems.Add(ind);
                // Grade profile indicators need the route and rider; in mock mode they load the
                // mock route instead.
                if (ind is MainWidgetIndicators.AdvancedGradeIndicator gradeIndicator)
                {
                    if (mockMode)
                        gradeIndicator.Grade.MockInit();
                    else
                    {
                        gradeIndicator.Grade.Init(routeDetail);
                        gradeIndicator.Grade.SetRider(rider);
                    }
                }

                // Row split by count: up to 3 all go in the first row, 4 split 2 and 2, 5 split 3
                // and 2, 6 split 3 and 3.
                if (i > 2 || (selectedIndicators.Count == 4 && i == 2))
                    indicatorLine2.Add(ind.Root);
                else
                    indicatorLine1.Add(ind.Root);
            }

            // Fills the new indicators at once instead of waiting for the next 100 ms tick.
            SparseUpdate();
        }

        void SparseUpdate()
        {
            if (mockMode)
            {
                MockMainIndicator();

                foreach (var indicator in indicatorItems)
                {
                    indicators.UpdateMockIndicator(indicator, UnitSystem);
                }

                return;
            }

            // With no rider the main values show a dash, but the indicators are still updated with
            // a null rider.
            if (rider == null)
            {
                mainValueLabel.text = "-";
                secondaryValueLabel.text = "-";

                foreach (var indicator in indicatorItems)
                {
                    indicators.UpdateIndicator(indicator, rider, UnitSystem);
                }

                return;
            }

            var currentPowerValue = GetRiderPowerValue(rider);
            UpdateMainIndicator(currentPowerValue);

            // The own rider adds to its zone distribution incrementally using its power zones. A
            // spectated rider uses the fallback zones and their distribution. A missing zone set
            // gives zone 0.
            if (!IsSpectating && rider is RealRider r)
            {
                UpdateZoneDistributionIncremental(r, currentPowerValue);
                var riderZone = r.PowerZones?.GetZone(currentPowerValue) ?? 0;
                UpdateZones(riderZone, zoneDistribution);
            }
            else
            {
                var riderZone = fallbackZones?.GetZone(currentPowerValue) ?? 0;
                UpdateZones(riderZone, fallbackZonesDistribution);
            }

            foreach (var indicator in indicatorItems)
            {
                indicators.UpdateIndicator(indicator, rider, UnitSystem);
            }
        }

        void UpdateMainIndicator(double currentPowerValue)
        {
            // The main value refreshes at most once per interval for its type, so it can update
            // less often than the 100 ms loop.
            var throttleInterval = MainWidgetIndicators.GetIndicatorUpdateFrequency(currentIndicatorType);
            if (UnityEngine.Time.time - lastMainIndicatorUpdate < throttleInterval.TotalSeconds)
                return;

            var mainIndicatorValue = GetMainIndicatorValueParts(rider, currentPowerValue);
            // Parts are value then unit: value "250" with unit "w" shows as "250 W". A null or
            // empty result shows a dash.
            mainValueLabel.text = mainIndicatorValue.IsNullOrEmpty() ? "-" : mainIndicatorValue[0] + " " + mainIndicatorValue[1].ToUpper();

            // Spectators get no average box.
            if (IsSpectating)
                secondaryValueBox.SetDisplay(false);
            else
            {
                var avgValue = GetSecondaryIndicatorValueParts(rider);
                secondaryValueLabel.text = avgValue.IsNullOrEmpty() ? "-" : avgValue[0].ToUpper();
                secondaryValueBox.SetDisplay(true);
            }

            lastMainIndicatorUpdate = UnityEngine.Time.time;
        }

        public static float GetMainIndicatorFontSize(TrainingStatsMainIndicatorType indicatorType)
        {
            // Speed and Pace get 68, SlopeMeters 58, Power, PowerPerWeight, SlopePercent and
            // SlopeFramed 80, and all other types 72.
            return indicatorType switch
            {
                TrainingStatsMainIndicatorType.Power or TrainingStatsMainIndicatorType.PowerPerWeight => 80,
                TrainingStatsMainIndicatorType.Speed or TrainingStatsMainIndicatorType.Pace => 68,
                TrainingStatsMainIndicatorType.SlopePercent => 80,
                TrainingStatsMainIndicatorType.SlopeFramed => 80,
                TrainingStatsMainIndicatorType.SlopeMeters => 58,
                TrainingStatsMainIndicatorType.HeartRate => 72,
                TrainingStatsMainIndicatorType.Cadence => 72,
                TrainingStatsMainIndicatorType.Distance => 72,
                TrainingStatsMainIndicatorType.DistanceToGo => 72,
                TrainingStatsMainIndicatorType.Elevation => 72,
                TrainingStatsMainIndicatorType.AltitudeToGo => 72,
                _ => 72
            };
        }

        #region Customization
        void ICustomizableEditation.OnCustomizeEdit()
        {
            // Opens the customization screen. When it reports back, indicators are rebuilt and
            // OnCustomizeReload lets the owner react.
            var screen = UitkScreensManager.Instance.InstantiateScreen<MainWidgetCustomizeScreen>();
            screen.Init(rideScreenVariant, () =>
            {
                ReloadIndicators();
                OnCustomizeReload?.Invoke();
            });
            Screens.Push(screen);
        }

        void ICustomizableEditation.OnCustomizeReset()
        {
            // Writes the variant's default indicators and main type into the saved customization,
            // then rebuilds from them.
            customizationManager.SetMainWidget(rideScreenVariant, x =>
            {
                x.SelectedIndicators = MainWidgetCustomization.GetDefaultIndicators(rideScreenVariant);
                x.MainIndicatorType = MainWidgetCustomization.GetDefaultMainType(rideScreenVariant);
            });
            ReloadIndicators();
        }

        void ICustomizableAffected.OnCustomizeUpdate()
        {
            ReloadIndicators();
            targetPowerLine.CustomizationChanged(rideScreenVariant);
        }
        #endregion

        #region Mock
        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            // mockMode is set before Init, so Init's rebuild already creates mock grade profiles
            // and fills sample values; the route stays null.
            mockMode = true;
            Init(variant, null);

            // Eight zone shares summing to 1, with zone 4 marked as current.
            float[] mockZoneDistribution = { 0.05f, 0.2f, 0.25f, 0.4f, 0.1f, 0f, 0f, 0f };
            UpdateZones(4, mockZoneDistribution);

            MockMainIndicator();

            // The Watch variant hides the average box.
            secondaryValueBox.SetDisplay(variant != RideScreenVariant.Watch);
        }

        void MockMainIndicator()
        {
            mainValueLabel.text = MainWidgetIndicators.GetMainIndicatorMockValue(currentIndicatorType, UnitSystem);
            secondaryValueLabel.text = MainWidgetIndicators.GetMainIndicatorAvgMockValue(currentIndicatorType, UnitSystem);
            secondaryValueTitle.SetDisplay(currentIndicatorType.HasAvgValue());

            mainValueLabel.style.fontSize = GetMainIndicatorFontSize(currentIndicatorType);
            mainValueIcon.vectorImage = Resources.Load<VectorImage>(currentIndicatorType.GetIconPath());
            // The icon is tinted jonquil yellow when the type has a coloured icon, white
            // otherwise.
            mainValueIcon.tintColor = currentIndicatorType.HasColoredIcon() ? Sydenor.UI.Common.Consts.Colors.Design3.NonContextual.JonquilYellow.Default : Color.white;
        }
        #endregion
    }
}
