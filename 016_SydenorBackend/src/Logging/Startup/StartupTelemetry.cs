/*
 * Process-wide startup timer built on one Stopwatch. Times are milliseconds from MarkStart, minus
 * any paused interval. Span records a named phase when disposed, Mark records a point in time, and
 * SetContext attaches extra values. Pause and Resume exclude a wait, and Resume also marks
 * manual_login_start. BuildPayload flattens everything into one dictionary, and TryBeginReport
 * lets exactly one caller claim the report.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Sydenor.Backend.Logging.Startup
{
    public static class StartupTelemetry
    {
        /// <summary>
        /// Starts running when the type is initialized, before MarkStart may be called.
        /// </summary>
        private static readonly Stopwatch Watch = Stopwatch.StartNew();
        private static readonly ConcurrentDictionary<string, (double Start, double Duration)> Phases = new();
        private static readonly ConcurrentDictionary<string, double> Marks = new();
        private static readonly ConcurrentDictionary<string, object> Context = new();
        private static double excludedMs;
        /// <summary>
        /// -1 means "not set" for both startedMs and pauseStartedMs.
        /// </summary>
        private static double startedMs = -1d;
        private static double pauseStartedMs = -1d;
        private static int reported;

        public static void MarkStart()
        {
            // Only the first call sets the origin; until then, elapsed time counts from the
            // stopwatch start.
            if (startedMs < 0d)
            {
                startedMs = Watch.ElapsedMilliseconds;
            }
        }

        private static double RawElapsedMs => Watch.ElapsedMilliseconds - Math.Max(startedMs, 0d);
        /// <summary>
        /// While paused, time is frozen at the pause point. For example, pausing at 1000 ms,
        /// resuming at 4000 and reading at raw 5000 gives 5000 − 3000 = 2000.
        /// </summary>
        private static double ElapsedMs => (pauseStartedMs >= 0d ? pauseStartedMs : RawElapsedMs) - excludedMs;

        public static void Pause()
        {
            // A second Pause while already paused is ignored, so the earlier pause start is kept.
            if (pauseStartedMs < 0d)
            {
                pauseStartedMs = RawElapsedMs;
            }
        }

        public static void Resume()
        {
            if (pauseStartedMs < 0d)
            {
                return;
            }

            excludedMs += RawElapsedMs - pauseStartedMs;
            pauseStartedMs = -1d;
            Mark("manual_login_start");
        }

        public static IDisposable Span(string phase) => new PhaseSpan(phase);

        public static void Mark(string name)
        {
            // TryAdd keeps the first time recorded for a name; later marks with that name are
            // dropped.
            Marks.TryAdd(name, ElapsedMs);
        }

        public static void SetContext(string key, object value)
        {
            // Overwrites any existing value; SetContextIfAbsent below keeps the first one instead.
            Context[key] = value;
        }

        public static void SetContextIfAbsent(string key, object value)
        {
            Context.TryAdd(key, value);
        }

        /// <summary>
        /// Exchange sets the flag to 1 and returns the old value, so only the first caller ever
        /// gets true; the flag is never reset.
        /// </summary>
        public static bool TryBeginReport() => Interlocked.Exchange(ref reported, 1) == 0;

        public static IReadOnlyDictionary<string, object> BuildPayload()
        {
            Dictionary<string, object> payload = new();
            double totalMs = ElapsedMs;
            foreach (KeyValuePair<string, (double Start, double Duration)> pair in Phases)
            {
                payload[$"{pair.Key}_ms"] = pair.Value.Duration;
                payload[$"{pair.Key}_start_ms"] = pair.Value.Start;
            }

            // ui_build is measured from the ui_start mark to now, and is skipped if the mark is
            // missing.
            if (Marks.TryGetValue("ui_start", out double uiStart) && totalMs >= uiStart)
            {
                payload["ui_build_ms"] = totalMs - uiStart;
                payload["ui_build_start_ms"] = uiStart;
            }

            if (Marks.TryGetValue("manual_login_start", out double manualStart) && totalMs >= manualStart)
            {
                payload["manual_login_ms"] = totalMs - manualStart;
                payload["manual_login_start_ms"] = manualStart;
            }

            // Context entries are written after the computed keys, so a context key with the same
            // name replaces the computed value.
            foreach (KeyValuePair<string, object> pair in Context)
            {
                payload[pair.Key] = pair.Value;
            }

            // Includes a pause still in progress, measured up to now.
            double pausedMs = excludedMs + (pauseStartedMs >= 0d ? RawElapsedMs - pauseStartedMs : 0d);
            if (pausedMs > 0d)
            {
                payload["login_wait_ms"] = pausedMs;
            }

            payload["total_ms"] = totalMs;
            return payload;
        }

        private sealed class PhaseSpan : IDisposable
        {
            private readonly string phase;
            private readonly double startMs;

            public PhaseSpan(string phase)
            {
                this.phase = phase;
                startMs = ElapsedMs;
            }

            public void Dispose()
            {
                // TryAdd keeps the first completed span for a phase name; later spans with the
                // same name are discarded.
                Phases.TryAdd(phase, (startMs, ElapsedMs - startMs));
            }
        }
    }
}
