/*
 * Defines the rider's own full profile as get-only members. Changes therefore go through
 * IUserProfileUpdater rather than setters. FtpSource records where the Ftp value came from.
 */
using System;
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.User.Model {
    
    public interface IUserProfile {

        int LegacyUserId { get; }
        
        string FirebaseUid { get; }

        string Email { get; }
        
        string Username { get; }

        string FirstName { get; }

        string LastName { get; }

        /// <summary>
        /// Nullable, so a profile may have no birth date; Age is nullable too, and callers must
        /// handle both being absent.
        /// </summary>
        DateTime? BirthDate { get; }

        string ProfileImageUrl { get; }

        string CountryCode { get; }

        string LanguageCode { get; }

        UserGender Gender { get; }

        UnitSystem UnitSystem { get; }

        /// <summary>
        /// Weight is a float while Height is a double, so mixed arithmetic needs a cast.
        /// </summary>
        float Weight { get; }
        
        double Height { get; }
        
        int Ftp { get; }

        FtpSource FtpSource { get; }
        
        bool HasAutoEstimatedFtpSet { get; }
        
        double? MaxHeartRate { get; }
        
        bool IsPrivate { get; }

        int? Age { get; }
        
        bool AccountSet { get; }

        UserCurrentClubSnapshot Club { get; }
         
        string UserColor { get;}
    }
}
