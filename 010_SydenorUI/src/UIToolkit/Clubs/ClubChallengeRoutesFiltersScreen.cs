/*
 * Overlay screen that lets the user pick one of five route filters for a club challenge and
 * returns the choice through two callbacks. Init or a filter button calls SetFilter, which stores
 * the pending value, moves the "selected" class to the matching button and then calls ReScan.
 * Nothing is reported while the user clicks filters. Apply invokes OnFilterApply with the stored
 * value, and Reset switches back to AllRoutes and invokes OnFilterReset; both then close the
 * screen. Close, background and Escape close the screen without invoking either callback.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using System;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs
{
    public class ClubChallengeRoutesFiltersScreen : UitkScreen, IScaling<DashboardScaling>
    {
        #region Private elements

        private Button closeButton;
        private Button applyButton;
        private Button resetButton;
        private Button backgroundButton;
        private Button allRoutesButton;
        private Button myRoutesButton;
        private Button availableRoutesButton;
        private Button pickedRoutesButton;
        private Button finishedRoutesButton;

        #endregion

        #region Private fields

        /// <summary>
        /// Pending selection, written by SetFilter and ResetFilter and read only when Apply is
        /// clicked. Until Init runs it holds the enum's default value.
        /// </summary>
        private ClubChallengeRouteFilterType filter;

        #endregion

        #region Public fields

        /// <summary>
        /// Caller-supplied handlers. Both are null-checked, so if they are left unset, Apply and
        /// Reset just close the screen.
        /// </summary>
        public Action<ClubChallengeRouteFilterType> OnFilterApply;
        public Action OnFilterReset;

        #endregion

        #region Overrides

        protected override bool ApplySafeRightOffset => true;

        public override void OnEscape()
        {
            Close();
        }

        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            closeButton = root.AssertQ<Button>("CloseButton");
            backgroundButton = root.AssertQ<Button>("BackgroundButton");

            applyButton = root.AssertQ<Button>("ApplyButton");
            resetButton = root.AssertQ<Button>("ResetButton");

            allRoutesButton = root.AssertQ<Button>("AllRoutesButton");
            myRoutesButton = root.AssertQ<Button>("MyRoutesButton");
            availableRoutesButton = root.AssertQ<Button>("AvailableRoutesButton");
            pickedRoutesButton = root.AssertQ<Button>("PickedRoutesButton");
            finishedRoutesButton = root.AssertQ<Button>("FinishedRoutesButton");

            closeButton.Clicked(() => { Close(); });
            backgroundButton.Clicked(() => { Close(); });
            // Reads filter at click time, so the value reported is from the last filter button
            // pressed, or from Init if none was pressed.
            applyButton.Clicked(() =>
            {
                OnFilterApply?.Invoke(filter);
                Close();
            });

            resetButton.Clicked(() =>
            {
                // ResetFilter fires OnFilterReset itself, so Reset never triggers OnFilterApply.
                ResetFilter();
                Close();
            });

            // Filter buttons only change the pending value and the highlight, and the screen stays
            // open.
            allRoutesButton.Clicked(() => { SetFilter(ClubChallengeRouteFilterType.AllRoutes); });
            myRoutesButton.Clicked(() => { SetFilter(ClubChallengeRouteFilterType.MyRoutes); });
            availableRoutesButton.Clicked(() => { SetFilter(ClubChallengeRouteFilterType.AvailableRoutes); });
            pickedRoutesButton.Clicked(() => { SetFilter(ClubChallengeRouteFilterType.PickedRoutes); });
            finishedRoutesButton.Clicked(() => { SetFilter(ClubChallengeRouteFilterType.FinishedRoutes); });
        }

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            // Focus starts on the first filter rather than on the close button.
            navigation.Default = allRoutesButton;

            // Left and Right point back to closeButton, so horizontal input keeps focus on it.
            closeButton.Navigation(navigation)
                       .Down(allRoutesButton)
                       .Left(closeButton)
                       .Right(closeButton);

            // The filters form one vertical chain from close down to Apply; for example, Down from
            // FinishedRoutes lands on Apply.
            allRoutesButton.Navigation(navigation).Up(closeButton).Down(myRoutesButton);
            myRoutesButton.Navigation(navigation).Up(allRoutesButton).Down(availableRoutesButton);

            availableRoutesButton.Navigation(navigation).Up(myRoutesButton).Down(pickedRoutesButton);
            pickedRoutesButton.Navigation(navigation).Up(availableRoutesButton).Down(finishedRoutesButton);

            finishedRoutesButton.Navigation(navigation).Up(pickedRoutesButton).Down(applyButton);

            applyButton.Navigation(navigation).Up(finishedRoutesButton).Right(resetButton);
            // Apply and Reset sit side by side, and both lead Up to the last filter.
            resetButton.Navigation(navigation).Up(finishedRoutesButton).Left(applyButton);
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Delegates to SetFilter, so the initial value is stored and highlighted exactly as a
        /// click would do it.
        /// </summary>
        public void Init(ClubChallengeRouteFilterType aFilter)
        {
            SetFilter(aFilter);
        }

        #endregion

        #region Private functionality

        private void ResetFilter()
        {
            // Stores AllRoutes and clears all five highlights. The Reset handler closes the screen
            // right after this.
            filter = ClubChallengeRouteFilterType.AllRoutes;
            ResetFilterButtonsVisualState();
            OnFilterReset?.Invoke();
        }

        public void SetFilter(ClubChallengeRouteFilterType aFilter)
        {
            filter = aFilter;
            ResetFilterButtonsVisualState();
            SetAsActiveFilterButton(aFilter);

            ReScan();
        }

        private void ResetFilterButtonsVisualState()
        {
            // Removes only the "selected" class and leaves any other classes on the buttons
            // untouched.
            allRoutesButton.EnableInClassList("selected", false);
            myRoutesButton.EnableInClassList("selected", false);
            availableRoutesButton.EnableInClassList("selected", false);
            pickedRoutesButton.EnableInClassList("selected", false);
            finishedRoutesButton.EnableInClassList("selected", false);
        }

        /// <summary>
        /// Clears the highlights again, then adds "selected" to the one button matching aFilter. A
        /// value outside the five cases leaves no button marked.
        /// </summary>
        private void SetAsActiveFilterButton(ClubChallengeRouteFilterType aFilter)
        {
            ResetFilterButtonsVisualState();

            switch (aFilter)
            {
                case ClubChallengeRouteFilterType.AllRoutes:
                    allRoutesButton.EnableInClassList("selected", true);
                    break;
                case ClubChallengeRouteFilterType.MyRoutes:
                    myRoutesButton.EnableInClassList("selected", true);
                    break;
                case ClubChallengeRouteFilterType.AvailableRoutes:
                    availableRoutesButton.EnableInClassList("selected", true);
                    break;
                case ClubChallengeRouteFilterType.PickedRoutes:
                    pickedRoutesButton.EnableInClassList("selected", true);
                    break;
                case ClubChallengeRouteFilterType.FinishedRoutes:
                    finishedRoutesButton.EnableInClassList("selected", true);
                    break;
            }
        }

        #endregion
    }
}
