/*
 * Context attribute keys and a few fixed values, as plain string constants grouped by environment,
 * user and device. Being const, each value is copied into every caller at compile time, so
 * changing a string means rebuilding all code that uses it. The environment and platform values
 * repeat, string for string, those in LoggingConstants.EnvTagValues and
 * LoggingConstants.PlatformTagValues.
 */
namespace Sydenor.Backend.FeatureFlags.Model
{
    public static class ContextConstants
    {
        public static class Environment
        {
            public const string Version = "version";

            public const string Dev = "dev";
            public const string Prod = "prod";
        }

        public static class User
        {
            public const string Email = "email";
            public const string Username = "username";
            public const string CountryCode = "countryCode";
            public const string LanguageCode = "languageCode";
            public const string Gender = "gender";
            public const string UnitSystem = "unitSystem";
            public const string Weight = "weight";
            public const string Height = "height";
            public const string Ftp = "ftp";
            public const string MaxHeartRate = "maxHeartRate";
            public const string Age = "age";
        }

        public static class Device
        {
            public const string Platform = "platform";
            public const string GpuVendor = "gpuVendor";
            public const string Gpu = "gpu";
            public const string Os = "os";
            public const string Cpu = "cpu";

            /// <summary>
            /// The class is public but its members are internal, so code outside this assembly can
            /// see the class yet read none of its values.
            /// </summary>
            public static class Platforms
            {
                internal const string OsX = "osx";
                internal const string Win = "win";
                internal const string AppleIOs = "ios";
                internal const string AppleTvOs = "tvos";
                internal const string Android = "android";
                internal const string Unknown = "unknown";
            }
        }
    }
}
