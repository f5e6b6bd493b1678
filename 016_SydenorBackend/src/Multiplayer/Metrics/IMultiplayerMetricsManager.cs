/*
 * Multiplayer metric hooks: a runtime-data tracker updated per rider, polling with the current
 * rider count, and a callback when a poll finishes.
 */
using System;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.Metrics
{
    public interface IMultiplayerMetricsManager
    {
        IRuntimeDataMetrics CreateRuntimeDataStatistics();
        void PollRuntimeData(int netRidersCount);
    }

    public interface IRuntimeDataMetrics
    {
        void RiderUpdated(NetRider rider);
    }

    public interface IPollMetrics
    {
        void PollRuntimeDataFinished(TimeSpan interval, int netRidersCount);
    }
}
