/*
 * Contract that sends network monitoring for the activity with the given Guid.
 */
using System;

namespace Sydenor.Backend.Training.Monitoring
{
    public interface ITrainingNetworkMonitoring
    {
        void Send(Guid activityId);
    }
}
