/*
 * Core training contracts. ITraining carries ids, timing, lifecycle flags, pauses and a
 * state-changed event, with Start, Pause, Resume, Finish and Update. IRealRiderTraining and
 * IRidersTraining narrow it by rider type. TrainingState lists four lifecycle states, and
 * ResistanceControlMode is serialized via CamelCaseEnumConverter.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Timer;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Activity.Model;
using Sydenor.PeldaRia.ThirdParty.SystemTextJson;

namespace Sydenor.Backend.Training
{
    /// <summary>
    /// The covariant out parameter lets a training over a derived rider type be used where one over
    /// its base rider type is expected.
    /// </summary>
    public interface IRealRiderTraining<out TRealRider> : ITraining where TRealRider : IRealRider
    {
        TRealRider MainRider { get; }
    }

    public interface ITraining
    {
        Guid TrainingActivityLocalId { get; }
        Guid TrainingSessionId { get; }
        TrainingState State { get; }
        DateTime StartTimeUtc { get; }
        TrainingTimer Timer { get; }
        double Time { get; }
        double TotalTime { get; }
        double TotalPauseTime { get; }
        bool IsPrepared { get; }
        bool IsRunning { get; }
        bool IsPaused { get; }
        bool IsFinished { get; }
        bool InProgress { get; }
        CareerTrainingSession CareerSession { get; }
        BikeDeviceSet DeviceSet { get; }
        bool UsedSimulators { get; }
        ActivityTrainingType TrainingType { get; }

        /// <summary>
        /// Passes the training itself, so a single handler can serve several trainings.
        /// </summary>
        event Action<ITraining> StateChanged;

        bool Start();
        bool Pause();
        bool Resume();
        /// <summary>
        /// forceFlywheelStop defaults to true when the caller omits it.
        /// </summary>
        bool Finish(bool forceFlywheelStop = true);

        void Update();

        /// <summary>
        /// Read-only collection, so callers can inspect pauses but not add or remove them through
        /// this property.
        /// </summary>
        IReadOnlyCollection<Pause> Pauses { get; }
    }

    public interface IRidersTraining<TRider> : ITraining where TRider : IRider
    {
        IEnumerable<TRider> AllRiders { get; }
    }

    [JsonConverter(typeof(CamelCaseEnumConverter))]
    public enum ResistanceControlMode { ErgMode, SimMode }

    /// <summary>
    /// Prepared is first and so the zero default. Running, Paused and Finished follow in order.
    /// </summary>
    public enum TrainingState
    {
        Prepared,
        Running,
        Paused,
        Finished
    }
}
