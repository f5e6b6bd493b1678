/*
 * Turns a screen's UINavigation on or off, and does nothing when the screen has none. Enabling
 * rebuilds the topology and lets an INavigableScreen refresh its navigation. Disabling clears the
 * selection and contents before switching the component off.
 */
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Navigation
{
    public static class UINavigationToggler
    {
        public static void TryEnableScreenNavigation(BaseScreen topScreen)
        {
            var screenNavigation = topScreen.GetComponent<UINavigation>();
            if (screenNavigation == null) return;
            
            screenNavigation.enabled = true;
            screenNavigation.UpdateTopology();

            if (topScreen is INavigableScreen screen) screen.UpdateNavigation();
        }

        public static void TryDisableScreenNavigation(BaseScreen topScreen)
        {
            var screenNavigation = topScreen.GetComponent<UINavigation>();
            if (screenNavigation == null) return;
            
            screenNavigation.Deselect();
            screenNavigation.Clear();
            screenNavigation.enabled = false;
        }
    }
}
