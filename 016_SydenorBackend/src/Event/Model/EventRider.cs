/*
 * Holds one rider's profile for an event, copied once from EventRiderData into read-only
 * properties. Gender is converted with ToSydenorGender; every other field is taken as is.
 */
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend.Event.Model
{
    public class EventRider
    {
        public string FirebaseUid { get; }
        public string UserName { get; }
        public string FirstName { get; }
        public string LastName { get; }
        public string TeamName { get; }
        public string AvatarUrl { get; }
        public string CountryCode { get; }
        public double Ftp { get; }
        public UserGender Gender { get; }
        public int Age { get; }
        public string JerseyColor { get; }

        /// <summary>
        /// There is no argument check, so a null container throws NullReferenceException at the
        /// first read.
        /// </summary>
        public EventRider(EventRiderData container)
        {
            FirebaseUid = container.FirebaseUid;
            UserName = container.UserName;
            FirstName = container.FirstName;
            LastName = container.LastName;
            TeamName = container.TeamName;
            AvatarUrl = container.AvatarUrl;
            CountryCode = container.CountryCode;
            Ftp = container.Ftp;
            Gender = container.Gender.ToSydenorGender();
            Age = container.Age;
            JerseyColor = container.JerseyColor;
        }
    }
}
