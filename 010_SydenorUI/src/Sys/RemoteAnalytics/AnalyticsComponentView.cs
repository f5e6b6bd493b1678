/*
 * View analytics component. Awake requires a UIView on the same GameObject, and
 * GetViewTypeAnalyticEvent returns a display collector named after the view and typed as View.
 */
using System;
using PeldaRia.UI;
using PeldaRia.UI.Analytics.Basic;

namespace Sydenor.UI.Sys.RemoteAnalytics
{
    public class AnalyticsComponentView : AnalyticsComponentBase
    {
        protected override void Awake()
        {
            base.Awake();

            var screenId = GetComponent<UIView>();
            // A missing UIView makes Awake throw, which stops this component from running on a
            // GameObject without a view.
            if (screenId == null)
            {
                throw new NullReferenceException($"button not found {gameObject.name} {GetType()}");
            }
        }

        public ScreenViewAnalyticsEventDataCollector GetViewTypeAnalyticEvent(string viewName)
        {
            var viewAnalytic = GetElementDisplayAnalyticCollector();
            viewAnalytic
                .WithName(viewName)
                .WithType(global::PeldaRia.Analytics.Model.AnalyticsComponentType.View);

            return viewAnalytic;
        }
    }
}
