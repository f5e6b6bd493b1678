/*
 * Fixed snake_case names for startup phases, plus two helpers that build phase names from a
 * loader's runtime type name. The type name is converted to snake_case and prefixed with
 * "mandatory_" or "data_".
 */
using System.Text;

namespace Sydenor.Backend.Logging.Startup
{
    public static class StartupPhase
    {
        public const string SystemConfig = "system_config";
        public const string SplashWait = "splash_wait";
        public const string BootstrapInit = "bootstrap_init";
        public const string ContainerConfigure = "container_configure";
        public const string ContainerStart = "container_start";
        public const string UpdateCheck = "update_check";
        public const string Login = "login";
        public const string ProfileFetch = "profile_fetch";
        public const string FeatureFlags = "feature_flags";
        public const string UserContainer = "user_container";
        public const string MandatoryData = "mandatory_data";
        public const string NonMandatoryData = "non_mandatory_data";
        public const string UiBuild = "ui_build";
        public const string ManualLogin = "manual_login";

        /// <summary>
        /// The name comes from the runtime type, so a null loader throws; an instance of
        /// ProfileLoader gives "mandatory_profile_loader".
        /// </summary>
        public static string MandatoryLoader(object loader) => $"mandatory_{ToSnakeCase(loader.GetType().Name)}";

        public static string DataLoader(object loader) => $"data_{ToSnakeCase(loader.GetType().Name)}";

        /// <summary>
        /// Each uppercase letter after the first character gets an underscore before it, so
        /// "UIData" traces to "u_i_data".
        /// </summary>
        private static string ToSnakeCase(string name)
        {
            // The extra 8 is only an initial capacity; the builder grows if more underscores are
            // needed.
            StringBuilder sb = new StringBuilder(name.Length + 8);
            for (int i = 0; i < name.Length; i++)
            {
                if (char.IsUpper(name[i]) && i > 0)
                {
                    sb.Append('_');
                }

                sb.Append(char.ToLowerInvariant(name[i]));
            }

            return sb.ToString();
        }
    }
}
