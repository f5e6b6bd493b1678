/*
 * Lets the user pick a perceived effort value and then submit it or skip, passing either choice to
 * a controller together with the "don't show again" toggle value. The options are every element
 * with the effort-number class, in query order, and the element at index i stands for effort i +
 * 1. Selecting an option marks it selected, swaps Skip for Continue and stops the navigation
 * highlight from being mirrored onto the options. Set only forwards the activity manager, id and
 * close callback to the controller made in CreateController, and it must run before Submit or Skip
 * can reach the activity manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Analytics;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.RatePerceivedEffort
{
    public class RatePerceivedEffortScreen :
        UitkScreen,
        IScaling<DashboardScaling>
    {
        public override string AnalyticName => "rate-perceived-effort";

        private const string EffortNumberClassName = "effort-number";
        private const string SelectedClassName = "selected";
        private const string NoHoverClassName = "no-hover";

        private const string NavFocusedClassName = "nav-focused";

        private readonly List<VisualElement> effortOptions = new();

        private Button skipButton;
        private Button continueButton;

        private Toggle dontShowAgainToggle;

        private int? perceivedEffort;
        private RatePerceivedEffortScreenController controller;

        protected override UitkScreenController CreateController()
        {
            return controller = gameObject.AddComponent<RatePerceivedEffortScreenController>();
        }

        private bool EffortSelected => perceivedEffort != null;

        protected override void LoadViews()
        {
            base.LoadViews();

            effortOptions.Clear();
            // Clearing first keeps the options from doubling if the views load again.
            effortOptions.AddRange(root.Query(className: EffortNumberClassName).ToList());

            for (int i = 0; i < effortOptions.Count; i++)
            {
                // Copying the index into a local gives each click handler its own value; capturing
                // i directly would leave every handler seeing the loop's final value.
                int effort = i + 1;
                effortOptions[i].Clicked(() => SelectEffort(effort), $"effort/{effort}");
            }
                
            skipButton = root.AssertQ<Button>("SkipButton");
            skipButton.Clicked(Skip, "skip");
            
            continueButton = root.AssertQ<Button>("ContinueButton");
            continueButton.Clicked(Continue, "continue");
            
            // Continue stays hidden until an option is picked, which is what ensures
            // perceivedEffort has a value when Continue runs.
            continueButton.SetDisplay(false);

            dontShowAgainToggle = root.AssertQ<Toggle>("ShowToggle");
        }

        public void Set(RatePerceivedEffortActivityManager activityManager, Guid localId, Action onClosed = null)
        {
            controller.Set(activityManager, localId, onClosed);
        }

        private void SelectEffort(int effort)
        {
            perceivedEffort = effort;
            for (int i = 0; i < effortOptions.Count; i++)
            {
                // For effort 3, only index 2 gets the selected class, and every other option gets
                // no-hover.
                bool selected = i + 1 == effort;
                effortOptions[i].EnableInClassList(SelectedClassName, selected);
                effortOptions[i].EnableInClassList(NoHoverClassName, !selected);

                // remove focus when manually selecting an option with mouse
                effortOptions[i].RemoveFromClassList(NavFocusedClassName);
            }
            
            continueButton.SetDisplay(true);
            skipButton.SetDisplay(false);
        }

        private void Continue()
        {
            controller.Submit(perceivedEffort.Value, dontShowAgainToggle.value);
        }

        private void Skip()
        {
            controller.Skip(dontShowAgainToggle.value);
        }

        protected override void OnNavigationFocusChanged(NavigationHighlightRect.SelectionEvent evt)
        {
            // skip while an effort is manually selected with mouse
            if (EffortSelected) return;
            
            // IndexOf gives -1 for a target that is not an option, and a lost highlight also gives
            // -1, so in both cases no option keeps the class.
            int currentEffort = evt.IsHighlighted ? effortOptions.IndexOf(evt.Target) : -1;
            for (int i = 0; i < effortOptions.Count; i++)
            {
                effortOptions[i].EnableInClassList(NavFocusedClassName, i == currentEffort);
            }
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            base.SetUpNavigation(navigation);
            
            foreach (var it in root.Query()
                         .Where(x => x.focusable)
                         .ToList())
            {
                it.Navigation(navigation)
                    .Up(root)
                    .Down(root)
                    .Left(root)
                    .Right(root);
            }

            // First throws when no effort options were found, so the template must contain at
            // least one.
            navigation.Default = effortOptions.First();
        }
    }
}
