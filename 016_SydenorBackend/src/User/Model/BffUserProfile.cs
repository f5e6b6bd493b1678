/*
 * Holds a user's full profile as a mutable property bag: legacy and Firebase identifiers, personal
 * details, locale, physical and training metrics, privacy, setup state, club and profile color.
 * HasAutoEstimatedFtpSet is the only computed member; every other value is stored exactly as set.
 */
using System;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.User.Model
{
    public class BffUserProfile : IUserProfile
    {
        // IDs
        public int LegacyUserId { get; set; }
        // identity
        public string FirebaseUid { get; set; }
        public string Email { get; set; }

        // identity
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        // content
        public DateTime? BirthDate { get; set; }
        public string ProfileImageUrl { get; set; }

        public string CountryCode { get; set; }
        public string LanguageCode { get; set; }

        public UserGender Gender { get; set; }
        public UnitSystem UnitSystem { get; set; }

        public float Weight { get; set; }
        public double Height { get; set; }
        public int Ftp { get; set; }
        public FtpSource FtpSource { get; set; }
        /// <summary>
        /// True only when FtpSource is Estimated, so changing FtpSource flips it without touching
        /// Ftp itself.
        /// </summary>
        public bool HasAutoEstimatedFtpSet => FtpSource == FtpSource.Estimated;
        public double? MaxHeartRate { get; set; }

        // privacy
        public bool IsPrivate { get; set; }

        /// <summary>
        /// Age is nullable and kept apart from BirthDate; nothing here derives one from the other.
        /// </summary>
        public int? Age { get; set; }

        // state
        public bool AccountSet { get; set; }

        // club
        public UserCurrentClubSnapshot Club { get; set; }

        // profile color
        public string UserColor { get; set; }
    }
}
