using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.User;

// ReSharper disable InconsistentNaming

// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Route.TestRider
{
    /// <summary>
    /// Plain data holder; fields are public and may be set by deserialization rather than read
    /// directly.
    /// </summary>
    public class TestRiderConfigData
    {
        // ReSharper disable NotAccessedField.Global
        public string UserName;
        public UserGender Gender;
        public double Weight;
        public string CountryCode;
        public string AvatarUrl;
        public int CareerLevel;
        public UserAvatarSetup AvatarSetup;
        /// <summary>
        /// Nullable so an absent offset can be told apart from an offset of 0.
        /// </summary>
        public double? Offset;
        // ReSharper restore NotAccessedField.Global
    }
}
