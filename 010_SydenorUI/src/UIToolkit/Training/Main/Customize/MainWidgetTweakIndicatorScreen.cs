/*
 * Shows a picker that lists the available indicators grouped by category, and renders each entry
 * as a button holding a preview of that indicator filled with mock values. LoadViews finds the
 * panel, the close button and the scroll view, and takes the category and button templates from
 * placeholder elements in the layout. Init stores the indicator source and the current choice,
 * builds the list with Reload, then marks the current entry with Refresh. Picking a different
 * entry updates the highlight and reports the new type through OnChanged. The left panel, the
 * close button and escape all close the screen.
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
    public class MainWidgetTweakIndicatorScreen : UitkScreen, IScaling<DashboardScaling>
    {
        public override string AnalyticName => "main-widget-tweak-indicator";

        private VisualTreeAsset categoryAsset;
        private VisualTreeAsset indicatorSelectButtonAsset;

        /// <summary>
        /// Lets Refresh reach each entry's button by type; it is filled in Reload, and
        /// AdvancedGrade gets no entry when it is hidden.
        /// </summary>
        private readonly Dictionary<TrainingStatsIndicatorType, Button> indicatorButtons = new();

        private MainWidgetIndicators indicators;

        private TrainingStatsIndicatorType current;

        private VisualElement leftPanel;
        private ScrollView scrollView;
        private Button closeButton;

        private bool shouldHideAdvancedGrade;

        public Action<TrainingStatsIndicatorType> OnChanged { get; set; }

        protected override bool ApplySafeRightOffset => true;

        /// <summary>
        /// Reload relies on scrollView and the templates that LoadViews sets up. When
        /// hideAdvancedGrade is true, the AdvancedGrade entry is dropped from every category.
        /// </summary>
        public void Init(MainWidgetIndicators newIndicators, TrainingStatsIndicatorType currentIndicator, bool hideAdvancedGrade = false)
        {
            indicators = newIndicators;
            current = currentIndicator;
            shouldHideAdvancedGrade = hideAdvancedGrade;

            Reload();
            Refresh();
        }

        private void Reload()
        {
            var indicatorsByCategory = indicators.IndicatorsByCategory;

            scrollView.Clear();
            foreach (var category in indicatorsByCategory)
            {
                var categoryView = categoryAsset.CloneTree();
                // Item1 is the category's header text and Item2 holds its indicator types, which
                // are added in that order.
                categoryView.AssertQ<Label>("CategoryHeader").text = category.Item1;

                var indicatorsContainer = categoryView.AssertQ("CategoryIndicators");
                // Empties the cloned container so that it holds only the buttons built below.
                indicatorsContainer.Clear();

                foreach (var indicatorType in category.Item2)
                {
                    if (shouldHideAdvancedGrade && indicatorType == TrainingStatsIndicatorType.AdvancedGrade)
                    {
                        continue;
                    }

                    var indicatorView = indicatorSelectButtonAsset.CloneTree();
                    var content = indicatorView.AssertQ<Button>();
                    content.AssertQ<Label>("IndicatorName").text = MainWidgetIndicators.GetIndicatorName(indicatorType);
                    
                    // remove layout placeholder for content
                    content.AssertQ("Content").RemoveFromHierarchy();
                    // Clicks on the label or the preview then land on the button itself and reach
                    // ItemClicked.
                    content.DeactivateChildrenPicking();
                    content.Clicked(() => ItemClicked(indicatorType));
                    indicatorButtons.Add(indicatorType, content);

                    var indicator = indicators.CreateIndicator(indicatorType);
                    // The preview shows mock values in the screen's unit system, not live data.
                    indicators.UpdateMockIndicator(indicator, UnitSystem);
                    // Keeps the preview from being squeezed below its natural size inside the
                    // button.
                    indicator.Root.style.flexShrink = 0;
                    content.Add(indicator.Root);
                    indicatorsContainer.Add(indicatorView);
                }

                scrollView.Add(categoryView);
            }

            ReScan();
        }

        private void Refresh()
        {
            // Sets the class on at most one button. If current has no button, for example a hidden
            // AdvancedGrade, no button is highlighted.
            foreach (var (type, button) in indicatorButtons)
            {
                button.EnableInClassList("current", type == current);
            }
        }

        protected override void LoadViews()
        {
            base.LoadViews();
            
            leftPanel = root.AssertQ("LeftPanel");
            closeButton = root.AssertQ<Button>("CloseButton");
            scrollView = root.AssertQ<ScrollView>();
            
            var categoryElement = root.AssertQ("IndicatorCategory");
            // The layout's sample category and button only supply templates; the scroll view is
            // cleared below so that only Reload's content shows.
            categoryAsset = categoryElement.GetTemplate();
            indicatorSelectButtonAsset = categoryElement.Q("IndicatorSelectButton").GetTemplate();

            scrollView.Clear();

            // A click on the empty area beside the menu closes the screen.
            leftPanel.AddManipulator(new Clickable(Close));
            closeButton.Clicked(Close);
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = closeButton;

            // Collects the indicator buttons in tree order, so they are grouped by category.
            var indicators = scrollView.Query<Button>().ToList();
            var indicatorsElements = indicators.Cast<VisualElement>().ToArray();

            closeButton.Navigation(navigation).Down(indicatorsElements);
            // Each indicator button can move to any other indicator button in every direction, and
            // upward also to the close button.
            indicators.ForEach(x => x.Navigation(navigation)
                .Up(indicatorsElements, closeButton)
                .Down(indicatorsElements).Left(indicatorsElements).Right(indicatorsElements));
        }

        private void ItemClicked(TrainingStatsIndicatorType type)
        {
            // Clicking the entry that is already current does nothing, so OnChanged fires only on
            // a real change.
            if (type == current)
            {
                return;
            }

            current = type;
            Refresh();
            OnChanged?.Invoke(type);
        }

        public override void OnEscape()
        {
            Close();
        }
    }
}
