/*
 * Maps the status of a finished orchestrated preparation onto the result type reported for
 * training preparation, with one case for each status.
 */
using System;
using Sydenor.Backend.Training.OrchestratedTraining;

namespace Sydenor.UI.Training.OrchestratedTraining
{
    public static class OrchestratedPreparationStatusExtensions
    {
        /// <summary>
        /// Converts a finished preparation into a result; an AR timeout and an AR error both map to ARTimeout.
        /// </summary>
        public static TrainingPreparedResult ToTrainingPreparedResult(this OrchestratedPreparationStatus status)
        {
            return status switch
            {
                OrchestratedPreparationStatus.Success => TrainingPreparedResult.Success,
                OrchestratedPreparationStatus.Cancelled => TrainingPreparedResult.Cancel,
                OrchestratedPreparationStatus.VideoTimeout => TrainingPreparedResult.VideoTimeout,
                OrchestratedPreparationStatus.ARTimeout or OrchestratedPreparationStatus.ARError => TrainingPreparedResult.ARTimeout,
                OrchestratedPreparationStatus.MapTimeout => TrainingPreparedResult.MapTimeout,
                OrchestratedPreparationStatus.MapError => TrainingPreparedResult.MapError,
                OrchestratedPreparationStatus.Preparing => throw new ArgumentException("Cannot convert 'Preparing' status to TrainingPreparedResult.", nameof(status)),
                _ => throw new ArgumentOutOfRangeException(nameof(status), $"Unknown preparation status: {status}")
            };
        }
    }
}
