/*
 * Lets the user pick what the main widget shows from a fixed set of unit options and, on options
 * with a toggle, whether a 3-second average is used. The choice is reported through OnSelected as
 * a single TrainingStatsMainIndicatorType. LoadViews maps each base type to its option element,
 * wires the clicks, wraps every option's "Toggle" child in the nested Toggle class, and fills the
 * labels with mock values. Init, through ReloadValues, splits an incoming type into a base option
 * and a 3-second flag for display only. The active option is recorded only as the "selected" class
 * on its element. SettingsChanged reads that class and the first toggle back to rebuild the
 * combined type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Training.Customization;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Main.Customize
{
    public class MainWidgetTweakValuesScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "main-widget-tweak-values";

        private const string SelectedClassName = "selected";

        private VisualElement leftPanel;

        /// <summary>
        /// Holds one Toggle per option that has a "Toggle" child. The switch handlers keep all of
        /// them at the same value, so the first one stands for all.
        /// </summary>
        private List<Toggle> use3SecAvgToggles;
        private Button closeButton;

        public Action<TrainingStatsMainIndicatorType> OnSelected { get; set; }
        /// <summary>
        /// Keys are base types only; the 3-second variants are derived from the toggle state.
        /// </summary>
        private Dictionary<TrainingStatsMainIndicatorType, VisualElement> unitOptions;

        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Only updates the display and does not raise OnSelected. It needs LoadViews to have built
        /// unitOptions and the toggles.
        /// </summary>
        public void Init(TrainingStatsMainIndicatorType current)
        {
            ReloadValues(current);
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            leftPanel = root.AssertQ("LeftPanel");
            
            var menuPanel = root.AssertQ("MenuPanel");

            var options = menuPanel.AssertQ("UnitOptions");
            unitOptions = new()
            {
                { TrainingStatsMainIndicatorType.Power, options.AssertQ("Absolute") },
                { TrainingStatsMainIndicatorType.PowerPerWeight, options.AssertQ("Weighted") },
                { TrainingStatsMainIndicatorType.Ftp, options.AssertQ("Percentual") },
                { TrainingStatsMainIndicatorType.Speed, options.AssertQ("Speed") },
                { TrainingStatsMainIndicatorType.HeartRate, options.AssertQ("HeartRate") },
                { TrainingStatsMainIndicatorType.Cadence, options.AssertQ("Cadence") },
                { TrainingStatsMainIndicatorType.Calories, options.AssertQ("Calories") },
                { TrainingStatsMainIndicatorType.KJ, options.AssertQ("KJ") },
                { TrainingStatsMainIndicatorType.Distance, options.AssertQ("Distance") },
                { TrainingStatsMainIndicatorType.Elevation, options.AssertQ("Elevation") }
            };
            closeButton = root.AssertQ<Button>("CloseButton");

            foreach (var unitButton in unitOptions)
            {
                unitButton.Value.DeactivateChildrenPicking();
                unitButton.Value.Clicked(() => UnitSwitched(unitButton.Key));
            }

            // Options without a "Toggle" child are skipped, and each toggle starts off.
            use3SecAvgToggles = unitOptions.Values
                .Select(x => x.Q("Toggle"))
                .Where(x => x != null)
                .Select(x => new Toggle(x, false))
                .ToList();
            use3SecAvgToggles.ForEach(x =>
            {
                // Set after DeactivateChildrenPicking above so that the toggle root still takes
                // its own clicks inside its option.
                x.Root.pickingMode = PickingMode.Position;
                x.ValueChanged += Use3SecAvgSwitched;
            });
            
            leftPanel.AddManipulator(new Clickable(Close));
            closeButton.Clicked(Close);

            ApplyUnitsAndValues();
        }

        private void ReloadValues(TrainingStatsMainIndicatorType mainType)
        {
            // Example: Ftp3SecAvg gives is3SecAvg true and type Ftp, so all toggles turn on and
            // the Ftp option is selected and expanded. Speed gives false and Speed.
            var is3SecAvg = mainType is TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg or
                TrainingStatsMainIndicatorType.Power3SecAvg or
                TrainingStatsMainIndicatorType.Ftp3SecAvg;
            var type = mainType switch
            {
                TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => TrainingStatsMainIndicatorType.PowerPerWeight,
                TrainingStatsMainIndicatorType.Ftp3SecAvg => TrainingStatsMainIndicatorType.Ftp,
                TrainingStatsMainIndicatorType.Power3SecAvg => TrainingStatsMainIndicatorType.Power,
                _ => mainType
            };
            
            // Setting Value through the property does not raise ValueChanged, so no report is sent
            // here.
            use3SecAvgToggles.ForEach(x => x.Value = is3SecAvg);

            foreach (var units in unitOptions)
            {
                var toggle = units.Key == type;
                // Only the matching option keeps the selected class, and only its toggle is
                // expanded.
                units.Value!.EnableInClassList(SelectedClassName, toggle);
                units.Value.Q("Toggle")?.EnableInClassList("expanded", toggle);
            }
        }
            
        /// <summary>
        /// Keeps the current toggle value and reports even when the already selected option is
        /// clicked again.
        /// </summary>
        private void UnitSwitched(TrainingStatsMainIndicatorType type)
        {
            foreach (var units in unitOptions)
            {
                var toggle = units.Key == type;
                units.Value!.EnableInClassList(SelectedClassName, toggle);
                units.Value.Q("Toggle")?.EnableInClassList("expanded", toggle);
            }

            SettingsChanged();
        }

        private void Use3SecAvgSwitched(bool value)
        {
            // Copies the new value into every toggle so that the first toggle, which
            // SettingsChanged reads, matches the one that was clicked.
            use3SecAvgToggles.ForEach(x => x.Value = value);
            
            SettingsChanged();
        }

        private void SettingsChanged()
        {
            // Example: with Power selected and the toggle on, the result is Power3SecAvg. With
            // Speed selected, the toggle is ignored and Speed is reported, because only Power,
            // PowerPerWeight and Ftp have a 3-second variant.
            var is3SecAvg = use3SecAvgToggles.First().Value;
            // Recovers the active option from the class list, so exactly one option must carry the
            // selected class.
            var activeUnits = unitOptions.First(x => x.Value.ClassListContains(SelectedClassName)).Key;
            var type = activeUnits switch
            {
                TrainingStatsMainIndicatorType.PowerPerWeight => is3SecAvg
                    ? TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg
                    : TrainingStatsMainIndicatorType.PowerPerWeight,
                TrainingStatsMainIndicatorType.Power => is3SecAvg
                    ? TrainingStatsMainIndicatorType.Power3SecAvg
                    : TrainingStatsMainIndicatorType.Power,
                TrainingStatsMainIndicatorType.Ftp => is3SecAvg
                    ? TrainingStatsMainIndicatorType.Ftp3SecAvg
                    : TrainingStatsMainIndicatorType.Ftp,
                _ => activeUnits
            };
                
            OnSelected?.Invoke(type);
        }

        private void ApplyUnitsAndValues()
        {
            foreach (var unitOption in unitOptions)
            {
                // Every option must have a "PowerLabel"; the average label under "AdditionalValue"
                // is filled only where it exists.
                unitOption.Value.AssertQ<Label>("PowerLabel").text = MainWidgetIndicators.GetMainIndicatorMockValue(unitOption.Key, UnitSystem);

                var average = unitOption.Value.Q("AdditionalValue")?.Q<Label>("Value");
                if (average != null)
                {
                    average.text = MainWidgetIndicators.GetMainIndicatorAvgMockValue(unitOption.Key, UnitSystem);
                }
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = unitOptions.Values.First();
            // The order is the close button, then each option immediately followed by its toggle
            // if it has one.
            var navigationElements = new List<VisualElement>{ closeButton }; 
            foreach (var buttonContainer in unitOptions.Values)
            {
                navigationElements.Add(buttonContainer);
                
                var toggle = buttonContainer?.Q("Toggle");
                if(toggle != null)
                {
                    navigationElements.Add(toggle);
                }
            }
            
            for (var i = 0; i < navigationElements.Count; i++)
            {
                var element = navigationElements[i];
                
                // Each element gets its neighbours one and two places away, with null past either
                // end. Example: at index 1 of [Close, A, A's toggle, B], up is Close, farUp is
                // null, down is A's toggle and farDown is B.
                var farUp = i < 2 ? null : navigationElements[i - 2];
                var up = i == 0 ? null : navigationElements[i - 1];
                var down = i == navigationElements.Count - 1 ? null : navigationElements[i + 1];
                var farDown = i >= navigationElements.Count - 2 ? null : navigationElements[i + 2];
                
                element.Navigation(navigation).Up(up, farUp).Down(down, farDown);
            }
        }
        
        public override void OnEscape()
        {
            Close();
        }

        /// <summary>
        /// A two-state switch on a template element whose state is shown by the "on" class on its
        /// "Slider" child.
        /// </summary>
        private class Toggle : UitkTemplateScript
        {
            public bool Value
            {
                get => currentValue;
                set => SetValue(value);
            }

            public Action<bool> ValueChanged { get; set; }

            private VisualElement slider;

            private bool currentValue;

            public Toggle(VisualElement root, bool value) : base(root)
            {
                slider = root.AssertQ("Slider");

                // A user click flips the value and raises ValueChanged, while setting Value from
                // code does not.
                Root.Clicked(() =>
                {
                    SetValue(!currentValue);
                    ValueChanged?.Invoke(currentValue);
                });

                // Applies the initial value without raising ValueChanged.
                SetValue(value);
            }

            private void SetValue(bool value)
            {
                currentValue = value;
                slider.EnableInClassList("on", value);
            }
        }
    }
}
