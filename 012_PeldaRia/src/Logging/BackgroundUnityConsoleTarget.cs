/*
 * Renders each NLog event through the layout and writes it to the Unity console, choosing
 * Debug.Log, LogWarning or LogError from the event level.
 */
using System.ComponentModel;
using JetBrains.Annotations;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;
using UnityEngine;
using UnityEngine.Scripting;
using Debug = UnityEngine.Debug;

namespace PeldaRia.Logging
{
    [Target("BackgroundUnityConsole")]
    [UsedImplicitly]
    public class BackgroundUnityConsoleTarget : TargetWithLayout, IUsesStackTrace
    {
        private const string LayoutDefault =
            "<color=olive>[${level}] ${callsite}</color>${newline}<color=black>${message}</color>${newline}<color=red>${exception}</color>";

        public bool Disabled { get; set; }

        [RequiredParameter]
        [DefaultValue(LayoutDefault)]
        [Preserve]
        public override Layout Layout { get; set; }

        public BackgroundUnityConsoleTarget()
        {
            Layout = LayoutDefault;
        }

        protected override void Write(LogEventInfo logEvent)
        {
            // Disabled mutes the target while it stays in the configuration.
            if (Disabled)
                return;

            var logLine = this.Layout.Render(logEvent);
            if (string.IsNullOrEmpty(logLine))
                return;
            // Trace, Debug and Info go to Debug.Log, Warn to LogWarning, and Error, Fatal or any
            // other level to LogError.
            if (logEvent.Level == LogLevel.Info || logEvent.Level == LogLevel.Debug || logEvent.Level == LogLevel.Trace)
                Debug.Log(logLine);
            else if (logEvent.Level == LogLevel.Warn)
                Debug.LogWarning(logLine);
            else
                Debug.LogError(logLine);
        }

        /// <summary>
        /// Requests call-site capture so the ${callsite} part of the layout has a method and class
        /// to render.
        /// </summary>
        public StackTraceUsage StackTraceUsage => StackTraceUsage.WithCallSite | StackTraceUsage.WithCallSiteClassName;
    }
}
