/*
 * Collects the parameters of the new_ftp_estimated analytics event through chained setters. Each
 * setter writes one named parameter into the inherited DataCollector and returns the same
 * instance, so calls can be chained in any order. Booleans and doubles are stored as passed, while
 * the action type is first converted with ToAnalyticValue.
 */
using JetBrains.Annotations;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Analytics;
using PeldaRia.Analytics.Common;
using PeldaRia.Analytics.Model;

namespace Sydenor.UI.Training.Analytics
{
    [UsedImplicitly]
    public class NewFtpEstimatedAnalyticsEventDataCollector : BaseGenericAnalyticsEventDataCollector
    {
        public NewFtpEstimatedAnalyticsEventDataCollector WithAutoEstimatedFtpMode(bool autoEstimatedFtpMode)
        {
            DataCollector.WithParameterValue("has_auto_ftp_estimation_mode", autoEstimatedFtpMode);
            return this;
        }
        
        public NewFtpEstimatedAnalyticsEventDataCollector WithCurrentFtp(double currentFtp)
        {
            DataCollector.WithParameterValue("current_ftp", currentFtp);
            return this;
        }
        
        public NewFtpEstimatedAnalyticsEventDataCollector WithNewEstimatedFtp(double newFtp)
        {
            DataCollector.WithParameterValue("new_estimated_ftp", newFtp);
            return this;
        }
        
        public NewFtpEstimatedAnalyticsEventDataCollector WithAction(NewFtpEstimatedAnalyticsActionType actionType)
        {
            // The enum is stored as its analytic value, not as the enum itself.
            DataCollector.WithParameterValue("action_type", actionType.ToAnalyticValue());
            return this;
        }

        public override string EventName => "new_ftp_estimated";
    }
}
