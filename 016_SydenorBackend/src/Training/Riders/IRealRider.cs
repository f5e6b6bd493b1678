/*
 * A locally measured rider's accumulated ride data: name, distance, power metrics such as
 * normalized power, stress score, intensity and FTP estimates, laps, per-attribute sample buffers,
 * a power buffer, heart rate and power zones, and the career session. Its methods record a lap,
 * finish the ride, reset moving-average stats or speed, and add a buffer for another attribute.
 * Buffers are keyed by SydenorAttribute, and reads and additions meet on that same key.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Training.Sample.Power;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Training.Riders
{
    public interface IRealRider
    {
        bool UsedSimulators { get; }
        string Firstname { get; }
        string Lastname { get; }
        /// <summary>
        /// Nullable, so a rider can have no maximum heart rate set.
        /// </summary>
        int? MaxHeartRate { get; }
        FtpSource FtpSource { get; }
        double Distance { get; }
        double ActivityDistance { get; }
        double PedallingExperience { get; }
        double NormalizedPower { get; }
        double TrainingStressScore { get; }
        double IntensityFactor { get; }
        double CareerIntensityFactor { get; }
        double Work { get; }
        double EstimatedFtp { get; }
        double CareerFtp { get; }
        List<Lap> Laps { get; }
        /// <summary>
        /// Keyed by SydenorAttribute. AddAttributeBuffer and GetSamplesBuffer work on the same
        /// keys.
        /// </summary>
        Dictionary<SydenorAttribute, ActivityValuesBuffer> SamplesBuffers { get; }
        ActivityPowerBuffer PowerBuffer { get; }
        double BurnedKCal { get; }
        string SelectedFrameId { get; }
        string SelectedWheelsId { get; }

        IUserZoneItemsContainer HrZones { get; }
        IUserZoneItemsContainer PowerZones { get; }

        /// <summary>
        /// Takes a TimeSpan window, so peak power is requested per interval length.
        /// </summary>
        double GetPeakPower(TimeSpan interval);

        ActivityValuesBuffer GetSamplesBuffer(SydenorAttribute attribute);

        CareerTrainingSession CareerSession { get;  }
        
        /// <summary>
        /// Takes moving time before total time, in that order, and returns a Lap.
        /// </summary>
        Lap Lap(double movingTime, double totalTime);
        void Finish(double trainingTime);
        /// <summary>
        /// The filter receives an int and returns a bool deciding which moving-average stats are
        /// reset.
        /// </summary>
        void ResetMovingAverageStats(Func<int, bool> filter);
        void ResetSpeed();
        
        void AddAttributeBuffer(SydenorAttribute attribute);
    }
}
