/*
 * Builds localized status text for an event's start time and shifts event start times from device
 * time to server time. The status text picks one of three cases: a countdown before the start, an
 * ended label for finished events, or elapsed time for running races and group rides. The sync
 * methods look up a server-time provider through IoC and fall back to the unchanged time if none
 * is available.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.UI.Common.Formatting;
using PeldaRia.Logging;

namespace Sydenor.UI.Event.Common
{
    public static class EventTimeHelper
    {

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// The future-start check runs before the status check, so an event that has not started
        /// shows a countdown whatever its status.
        /// </summary>
        public static string GetEventTimeStatusText(DateTime startTime, EventStatus status, EventType eventType)
        {
            // startTime is compared against UtcNow, and DateTime comparison ignores Kind, so
            // startTime must already be UTC for the result to be correct.
            var now = DateTime.UtcNow;
            
            if (startTime > now)
            {
                return I18n.Get("EventTileViewEventStartsInLabel", TimeTextHelper.Abbreviate(startTime - now));
            }

            if (status == EventStatus.Finished)
            {
                return I18n.Get("EventTileViewEventEndedLabel");
            }

            // Running events show time elapsed since start; any type other than Race or GroupRide
            // throws.
            return eventType switch
            {
                EventType.Race => I18n.Get("EventTileViewAlreadyRacingLabel", TimeTextHelper.Abbreviate(now - startTime)),
                EventType.GroupRide => I18n.Get("EventTileViewAlreadyRidingLabel", TimeTextHelper.Abbreviate(now - startTime)),
                _ => throw new ArgumentOutOfRangeException(nameof(eventType), $"Unsupported event type: {eventType}")
            };
        }

        /// <summary>
        /// Subtracts the provider's delta, in seconds, from the start time; a delta of 3 moves the
        /// start 3 seconds earlier. It returns false, with the original time, when no provider is
        /// registered or any step throws.
        /// </summary>
        public static bool TrySyncStartTime(DateTime originalStartTime, out DateTime syncedStartTime)
        {
            try
            {
                var serverTimeProvider = IoC.Get<Sydenor.Backend.Utils.DateTimeHelper.IServerDateTimeProvider>();
                if (serverTimeProvider == null)
                {
                    syncedStartTime = originalStartTime;
                    return false;
                }

                var deviceToServerDelta = serverTimeProvider.GetServerTimeSince(DateTimeUtils.Now);
                syncedStartTime = originalStartTime.AddSeconds(-deviceToServerDelta);
                return true;
            }
            catch (Exception e)
            {
                // The failure is logged at Info level and swallowed, and callers get the unchanged
                // start time.
                Log.Info(e, "Failed to sync dashboard event start time");
                syncedStartTime = originalStartTime;
                return false;
            }
        }

        /// <summary>
        /// Drops the success flag, so on failure this returns originalStartTime unchanged.
        /// </summary>
        public static DateTime SyncStartTime(DateTime originalStartTime)
        {
            TrySyncStartTime(originalStartTime, out var adjusted);
            return adjusted;
        }
    }
}
