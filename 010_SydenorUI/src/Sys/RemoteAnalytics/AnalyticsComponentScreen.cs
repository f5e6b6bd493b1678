/*
 * Screen analytics component. On Awake it requires a BaseScreen on the same GameObject, and it
 * builds element display collectors that are named by the caller and typed as UIElement.
 */
using System;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI.Analytics.Basic;
using UnityEngine;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsComponentScreen : AnalyticsComponentBase
    {
        private BaseScreen uiScreen;

        protected override void Awake()
        {
            base.Awake();

            uiScreen = GetComponent<BaseScreen>();
            // Awake throws when no BaseScreen is present, so this component can only be used
            // beside a screen.
            if (uiScreen == null)
            {
                throw new NullReferenceException($"button not found {gameObject.name} {this.GetType()}");
            }
        }

        public ScreenViewAnalyticsEventDataCollector GetElementDisplayAnalyticEvent(string elementName)
        {
            return GetElementDisplayAnalyticCollector()
                .WithName(elementName)
                .WithType(global::PeldaRia.Analytics.Model.AnalyticsComponentType.UIElement);
        }
    }
}
