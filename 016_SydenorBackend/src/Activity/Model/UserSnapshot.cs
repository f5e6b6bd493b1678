/*
 * Captures a rider's id, FTP figures, body data, heart-rate maximum and zone containers at
 * construction, for ITrainingActivity to expose as UserSnapshot. The properties keep public
 * setters, so any code holding the concrete type can change them afterwards.
 */
using System;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;


namespace Sydenor.Backend.Activity.Model
{
    public class UserSnapshot : IUserSnapshot
    {
        #region Constructors

        public UserSnapshot(BaseRouteRider rider)
        {
            // A null rider is rejected up front rather than failing on the first property read.
            if (rider == null)
                throw new ArgumentNullException(nameof(rider));

            UserId = rider.Id;
            FirebaseUid = rider.FirebaseUid;
            Ftp = rider.Ftp;
            FtpSource = rider.FtpSource;
            EstimatedFtp = rider.EstimatedFtp;
            CareerFtp = rider.CareerFtp;
            // The rider's Weight is stored as WeightInKg, and HrZones below is stored as
            // HearRateZones.
            WeightInKg = rider.Weight;
            Age = rider.Age;
            Gender = rider.Gender;
            Height = rider.Height;
            MaxHeartRate = rider.MaxHeartRate;
            HearRateZones = rider.HrZones;
            PowerZones = rider.PowerZones;
        }

        #endregion


        #region Public Properties

        public string FirebaseUid { get; set; }
        public int UserId { get; set; }
        public double Ftp { get; set; }
        public FtpSource FtpSource { get; set; }
        public double CareerFtp { get; set; }
        public double EstimatedFtp { get; set; }
        public double WeightInKg { get; set; }
        public int? Age { get; set; }
        public UserGender Gender { get; set; }
        public double Height { get; set; }
        public int? MaxHeartRate { get; set; }
        public IUserZoneItemsContainer HearRateZones { get; set; }
        public IUserZoneItemsContainer PowerZones { get; set; }

        #endregion
    }
}
