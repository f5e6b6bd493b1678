/*
 * Adds what a real rider carries to the base rider settings: a rider id, user profile, zones,
 * device set manager, ftp estimator and career training session.
 */
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Training.Riders.Settings
{
    public class RealRiderSettings : RiderSettings
    {
        private const int DefaultRealRiderId = 1;

        /// <summary>
        /// Set to 1 from the constant above unless assigned.
        /// </summary>
        public int RiderId = DefaultRealRiderId;

        public IUserProfile UserData;

        public IUserZonesContainer Zones;

        public DeviceSetManager DeviceSetManager;

        public FtpEstimator FtpEstimator;

        public CareerTrainingSession CareerTrainingSession;
    }
}
