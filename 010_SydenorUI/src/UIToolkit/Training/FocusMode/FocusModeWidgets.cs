/*
 * Lays out the focus-mode statistics as three large extended widgets and five compact indicator
 * buttons. Each slot can be customised by clicking it. The constructor builds the slots from named
 * buttons and wires their clicks to customization screens. Init loads the saved Route-variant
 * layout into the slots, builds the compact indicators and starts a 100 ms refresh. SetRider
 * passes the rider to every extended widget and rebuilds the compact indicators. A selection on a
 * customization screen updates the slot, saves the whole list of that slot kind back to the
 * customization manager, and rebuilds the indicators.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.Main.Customize;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;

namespace Sydenor.UI.UIToolkit.Training.FocusMode
{
    public class FocusModeWidgets : UitkTemplateScript
    {
        /// <summary>
        /// Pairs an extended widget with the indicator type it currently shows, so selections can
        /// be saved in slot order.
        /// </summary>
        private class ExtendedWidgetSlot
        {
            public FocusModeExtendedWidget Widget { get; }
            public TrainingStatsMainIndicatorType IndicatorType { get; set; }

            public ExtendedWidgetSlot(FocusModeExtendedWidget widget)
            {
                Widget = widget;
            }
        }

        /// <summary>
        /// Indicator stays null until ReloadIndicators builds one for the slot.
        /// </summary>
        private class ReducedWidgetSlot
        {
            public Button Button { get; }
            public MainWidgetIndicators.Indicator Indicator { get; set; }
            public TrainingStatsIndicatorType IndicatorType { get; set; }

            public ReducedWidgetSlot(Button button)
            {
                Button = button;
            }
        }

        private readonly MainWidgetIndicators indicatorsTemplates;
        private readonly List<ExtendedWidgetSlot> extendedWidgetSlots = new();
        private readonly List<ReducedWidgetSlot> reducedWidgetSlots = new();

        private RideScreenVariant rideScreenVariant;
        private SydenorRider rider;
        private RouteDetail routeDetail;
        private IRideScreenCustomizationManager rideCustomizationManager;

        public FocusModeWidgets(VisualElement root, MainWidgetIndicators indicatorsTemplates) : base(root)
        {
            this.indicatorsTemplates = indicatorsTemplates;

            var extendedWidgets = root.AssertQ("ExtendedWidgets");
            // The three slots are matched by position to customization.ExtendedWidgets in Init, so
            // that list needs at least three entries.
            for (var i = 0; i < 3; i++)
            {
                var button = extendedWidgets.AssertQ<Button>($"ExtendedWidget{i + 1}");
                var slot = new ExtendedWidgetSlot(new FocusModeExtendedWidget(button));
                // slot is declared inside the loop body, so each closure captures its own slot.
                button.Clicked(() => ShowExtendedWidgetCustomization(slot));
                extendedWidgetSlots.Add(slot);
            }

            var reducedWidgets = root.AssertQ("ReducedWidgets");
            for (var i = 0; i < 5; i++)
            {
                var button = reducedWidgets.AssertQ<Button>($"ReducedWidget{i + 1}");
                // The button's template content is removed here. ReloadIndicators fills it with a
                // generated indicator.
                button.Clear();
                var slot = new ReducedWidgetSlot(button);
                button.Clicked(() => ShowReducedWidgetCustomization(slot));
                reducedWidgetSlots.Add(slot);
            }
        }

        public void Init(RouteDetail routeToSet, IRideScreenCustomizationManager customizationManager)
        {
            // Init always uses the Route variant and keeps it in the field, so later saves go to
            // the same variant.
            const RideScreenVariant rideScreenVariant = RideScreenVariant.Route;
            this.rideScreenVariant = rideScreenVariant;
            rideCustomizationManager = customizationManager;
            routeDetail = routeToSet;

            var customization = rideCustomizationManager.GetFocusModeScreenWidget(rideScreenVariant);
            for (var i = 0; i < extendedWidgetSlots.Count; i++)
            {
                var slot = extendedWidgetSlots[i];
                slot.IndicatorType = customization.ExtendedWidgets[i];
                slot.Widget.Set(slot.IndicatorType);
            }

            for (var i = 0; i < reducedWidgetSlots.Count; i++)
            {
                var slot = reducedWidgetSlots[i];
                // Reduced slots only record their type here. Their indicators are built in
                // ReloadIndicators just below, and customization.ReducedWidgets needs at least
                // five entries.
                slot.IndicatorType = customization.ReducedWidgets[i];
            }

            ReloadIndicators();
            // The refresh starts in Init rather than in the constructor, after the indicators
            // exist.
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }

        public void SetRider(SydenorRider riderToSet)
        {
            rider = riderToSet;
            // Extended widgets get the rider first, then the compact indicators are rebuilt,
            // because grade indicators take the rider when they are created.
            extendedWidgetSlots.ForEach(slot => slot.Widget.SetRider(riderToSet));
            ReloadIndicators();
        }

        private void ShowExtendedWidgetCustomization(ExtendedWidgetSlot slot)
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<MainWidgetTweakValuesScreen>();
            screen.Init(slot.IndicatorType);
            // The handler is attached to a new screen instance on every click. The slot's widget
            // and the saved list are updated together.
            screen.OnSelected += (selected) =>
            {
                slot.IndicatorType = selected;
                slot.Widget.Set(selected);
                rideCustomizationManager.SetFocusModeScreenWidget(rideScreenVariant,
                    s => s.ExtendedWidgets = extendedWidgetSlots.ConvertAll(x => x.IndicatorType));
                ReloadIndicators();
            };

            Screens.Push(screen);
        }

        private void ShowReducedWidgetCustomization(ReducedWidgetSlot slot)
        {
            var screen = UitkScreensManager.Instance.InstantiateScreen<MainWidgetTweakIndicatorScreen>();
            screen.OnChanged += (selected) =>
            {
                slot.IndicatorType = selected;
                rideCustomizationManager.SetFocusModeScreenWidget(rideScreenVariant,
                    s => s.ReducedWidgets = reducedWidgetSlots.ConvertAll(x => x.IndicatorType));
                ReloadIndicators();
            };
            // This flag is true when some other slot already shows PowerZone. For example, with
            // types [Speed, PowerZone, …], clicking slot 1 gives true and clicking slot 2 gives
            // false.
            var hasPowerZone = slot.IndicatorType != TrainingStatsIndicatorType.PowerZone &&
                               reducedWidgetSlots.Exists(x => x.IndicatorType == TrainingStatsIndicatorType.PowerZone);
            screen.Init(indicatorsTemplates, slot.IndicatorType, hasPowerZone);
            Screens.Push(screen);
        }

        private void ReloadIndicators()
        {
            foreach (var slot in reducedWidgetSlots)
            {
                // Clearing first stops indicators from piling up across reloads.
                slot.Button.contentContainer.Clear();
                // A PowerZone slot is displayed with a LapRemaining indicator, while its stored
                // type stays PowerZone.
                var indicatorType = slot.IndicatorType == TrainingStatsIndicatorType.PowerZone 
                    ? TrainingStatsIndicatorType.LapRemaining
                    : slot.IndicatorType;
                
                var indicator = indicatorsTemplates.CreateIndicator(indicatorType);

                // Grade indicators are given the route and rider and keep their template size.
                if (indicator is MainWidgetIndicators.AdvancedGradeIndicator gradeIndicator)
                {
                    gradeIndicator.Grade.Init(routeDetail);
                    gradeIndicator.Grade.SetRider(rider);
                }
                else
                {
                    // Other indicators are enlarged for focus mode through fixed sizes and by
                    // swapping bold36/bold16 for bold54/bold20.
                    indicator.Widget.style.width = 156;
                    indicator.Widget.style.height = 80;

                    indicator.Icon.style.width = 48;
                    indicator.Icon.style.height = 48;

                    indicator.Value.RemoveFromClassList("bold36");
                    indicator.Value.AddToClassList("bold54");

                    indicator.Unit.RemoveFromClassList("bold16");
                    indicator.Unit.AddToClassList("bold20");

                    // Only some indicators contain a Zone element, so it is resized only when
                    // found.
                    var zone = indicator.Widget.Q("Zone");
                    if (zone != null)
                    {
                        zone.style.width = 40;
                        zone.style.height = 24;
                        zone.RemoveFromClassList("bold16");
                        zone.AddToClassList("bold20");
                    }
                }
                
                // Ignoring picking on the indicator lets pointer events reach the slot button, so
                // clicks still open customization.
                indicator.Root.SetPickingModeRecursive(PickingMode.Ignore);
                slot.Button.contentContainer.Add(indicator.Root);
                slot.Indicator = indicator;
            }

            // An immediate update fills the new indicators instead of leaving them blank until the
            // next tick.
            SparseUpdate();
        }

        private void SparseUpdate()
        {
            foreach (var slot in reducedWidgetSlots)
            {
                // This skips any slot whose indicator has not been built yet.
                if (slot.Indicator == null) 
                    continue;

                // Each indicator is refreshed from the current rider, which may be null before
                // SetRider, in the unit system supplied by the base class.
                indicatorsTemplates.UpdateIndicator(slot.Indicator, rider, UnitSystem);
            }
        }
    }
}
