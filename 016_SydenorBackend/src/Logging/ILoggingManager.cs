/*
 * Top-level logging control: sets the current screen and activity, finishes the activity, selects
 * the monitoring level, reports startup telemetry, handles a previous crash and closes logging.
 */
using System.Collections.Generic;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Utils.Training;

namespace Sydenor.Backend.Logging
{
    public interface ILoggingManager
    {
        void SetScreenName(string screen);
        void SetActivityMetadata(TrainingPrepareSettingsData settings);
        
        void EnableMonitoring(DiagnosticsLevelType level);

        void ReportStartupTelemetry(IReadOnlyDictionary<string, object> startupPayload);

        void Close();
        
        void FinishActivity();

        void HandlePreviousAppCrash();
    }
}
