/*
 * Extension methods that look up the UI analytics manager from the IoC container on every call.
 * They forward a string id, a button, a toggle with its new state, or a visual element to it, and
 * hand the returned result to AsyncCall instead of awaiting it.
 */
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Analytics
{
    public static class AnalyticsExtensions
    {
        /// <summary>
        /// The string the method is called on is passed as the ui id, e.g. "Menu".Fire("Open")
        /// sends "Menu" and "Open".
        /// </summary>
        public static void Fire(this string uiId, string interactionId)
        {
            IoC.Get<IUiAnalyticsManager>().Fire(uiId, interactionId).AsyncCall();
        }

        public static void FireAnalytics(this Button button, string analyticsName = null)
        {
            IoC.Get<IUiAnalyticsManager>().FireAnalytics(button, analyticsName).AsyncCall();
        }

        /// <summary>
        /// The toggle's new state is passed separately from the toggle itself, so the caller
        /// decides which value is reported.
        /// </summary>
        public static void FireAnalytics(this Toggle toggle, bool newValue, string analyticsName = null)
        {
            IoC.Get<IUiAnalyticsManager>().FireAnalytics(toggle, newValue, analyticsName).AsyncCall();
        }

        public static void FireAnalytics(this VisualElement ve, string analyticsName = null)
        {
            IoC.Get<IUiAnalyticsManager>().FireAnalytics(ve, analyticsName).AsyncCall();
        }
        
        public static void FireAnalytics(this VisualElement ve, ITileAnalyticsData analyticsData)
        {
            IoC.Get<IUiAnalyticsManager>().FireAnalytics(ve, analyticsData).AsyncCall();
        }
    }
}
