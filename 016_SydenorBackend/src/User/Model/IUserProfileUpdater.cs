/*
 * Defines profile edits: each With method takes a nullable value and returns a
 * UserProfileUpdateContractBuilder, and Done returns a bool result.
 */
using PeldaRia.Utils.Units;

namespace Sydenor.Backend.User.Model {
    
    public interface IUserProfileUpdater {

        UserProfileUpdateContractBuilder WithFtp(double? ftp);
        
        UserProfileUpdateContractBuilder WithWeight(double? weight);

        UserProfileUpdateContractBuilder WithGender(UserGender? gender);

        UserProfileUpdateContractBuilder WithLanguage(string lang);

        UserProfileUpdateContractBuilder WithUnitSystem(UnitSystem? unitSystem);

        bool Done();
    }
}
