/*
 * Maps the BFF gender enum onto the backend's own enum: Male stays Male, and every other value
 * becomes Female.
 */
using Sydenor.Backend.User;

namespace Sydenor.Backend.Utils
{
    public static class BffBasicModelConverter
    {
        public static UserGender ToSydenorGender(this SoldeTia.Bff.Model.Basic.UserGender value) => value switch
        {
            SoldeTia.Bff.Model.Basic.UserGender.Male => UserGender.Male,
            _ => UserGender.Female
        };
    }
}
