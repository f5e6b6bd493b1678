/*
 * Declares a settable snapshot of user data. It holds the Firebase uid, FTP with its source,
 * career and estimated FTP, gender, height, weight in kilograms, and heart-rate and power zone
 * containers. Age and MaxHeartRate are nullable, so an absent value differs from zero.
 */
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;

namespace Sydenor.Backend.Activity.Model
{
    public interface IUserSnapshot
    {
        public string FirebaseUid { get; set; }

        public double Ftp { get; set; }

        public FtpSource FtpSource { get; set; }

        public double CareerFtp { get; set; }

        public double EstimatedFtp { get; set; }

        public int? Age { get; set; }

        public UserGender Gender { get; set; }

        public double Height { get; set; }

        public double WeightInKg { get; set; }

        public int? MaxHeartRate { get; set; }

        public IUserZoneItemsContainer HearRateZones { get; set; }

        public IUserZoneItemsContainer PowerZones { get; set; }
    }
}
