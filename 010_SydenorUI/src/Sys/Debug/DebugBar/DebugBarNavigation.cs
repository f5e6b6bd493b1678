/*
 * Adds directional navigation to the debug bar's UI Toolkit root. An input event toggles it.
 * Turning it on asks the owner to show the bar and, after a short delay, makes this navigation the
 * global active one. Turning it off, by toggling again or through cancel, clears the active
 * navigation, hands navigation back to the top UITK screen and asks the owner to hide the bar.
 * Dispose must be called to detach from the InputController singleton.
 */
using System;
using System.Linq;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.GraphicQuality;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Toasts;
using UnityEngine;

namespace Sydenor.UI.Sys.Debug.DebugBar
{
    public class DebugBarNavigation
    {
        private readonly VisualElement root;
        /// <summary>
        /// Callback that shows (true) or hides (false) the debug bar; it is supplied by the
        /// creator.
        /// </summary>
        private readonly Action<bool> barToggle;

        public UitkNavigation Navigation { get; private set; }

        /// <summary>
        /// Active means this instance is the single static ActiveNavigation shared across the UI.
        /// </summary>
        public bool IsActive => UitkNavigation.ActiveNavigation == Navigation;

        public DebugBarNavigation(VisualElement root, Action<bool> toggleDebugBar)
        {
            this.root = root;
            this.Navigation = new UitkNavigation(root);
            this.Navigation.OnCancelPressed += this.TurnNavigationOff;
            this.barToggle = toggleDebugBar;

            // This subscription holds the instance through the InputController singleton until
            // Dispose removes it.
            InputController.Instance.ToggleDebugBarWithNavigation += this.ToggleDebugBarNavigation;
            this.ReScan();
        }

        public void Dispose()
        {
            InputController.Instance.ToggleDebugBarWithNavigation -= this.ToggleDebugBarNavigation;
            this.Navigation.OnCancelPressed -= this.TurnNavigationOff;
        }

        private void ToggleDebugBarNavigation()
        {
            if (!this.IsActive)
            {
                this.TurnNavigationOn();
            }
            else
            {
                this.TurnNavigationOff();
            }
        }
        
        /// <summary>
        /// Rebuilds the navigation from scratch. Every focusable element under the root is linked
        /// to the root in all four directions, the root becomes the default target, and the
        /// highlight is moved to the end of its parent's children so it draws on top.
        /// </summary>
        public void ReScan()
        {
            if (this.Navigation == null)
            {
                return;
            }

            this.Navigation.Clear();

            var allFocusables = this.root
                .Query<VisualElement>()
                .Where(x => x.focusable)
                .ToList();

            using (var setup = this.Navigation.GetSetup())
            {
                foreach (var adNavigable in allFocusables)
                {
                    adNavigable.Navigation(setup)
                        .Left(this.root)
                        .Right(this.root)
                        .Up(this.root)
                        .Down(this.root);
                }
            }

            this.Navigation.Default = this.root;
            this.Navigation.ScanHierarchy();
            this.Navigation.RefreshOrFocusDefault();
            this.Navigation.Highlight.BringToFront();
        }

        private void TurnNavigationOn()
        {
            if (this.IsActive)
            {
                return;
            }

            // Opening is allowed only when the top screen is a UITK screen; otherwise a
            // three-second toast explains this.
            if (!(Screens.TopScreen is UitkScreen))
            {
                new Toast("Opening debug bar with double tap on play/pause button is supported on UITK screens only!")
                    .Show(TimeSpan.FromSeconds(3));
                return;
            }

            this.barToggle(true);
            // Activation and focusing are deferred 130 ms on the root's scheduler, so they run
            // after barToggle(true) instead of within the same call.
            this.root.schedule.Execute((() =>
            {
                UitkNavigation.ActiveNavigation = this.Navigation;
                this.Navigation.RefreshOrFocusDefault();
            })).ExecuteLater(130);
        }

        private void TurnNavigationOff()
        {
            if (!this.IsActive)
            {
                return;
            }

            // The screen below regains navigation only if it is a UITK screen.
            UitkNavigation.ActiveNavigation = null;

            (Screens.TopScreen as UitkScreen)?.SetNavigationActive();

            this.barToggle(false);
        }
    }
}
