using UnityEngine;

namespace PeldaRia.Configurations
{
    /// <summary>
    /// The build's settings, read once from the "buildconfig" resource that the build ships
    /// ("key = value" lines). IsPhoneBuild and Platform are left out of the file unless the build
    /// stands in for another device; then Platform.UpdateWithBuildInfo uses them in place of the
    /// device's own values.
    /// </summary>
    public class BuildConfig : IBuildConfig
    {
        private const string ResourceName = "buildconfig";
        private static readonly object InstanceLock = new object();
        private static BuildConfig instance;

        private BuildConfig(ConfigParser parser)
        {
            IsDebug = parser.GetBoolValue("IsDebug");
            BuildNumber = parser.GetValue("BuildNumber");
            IsPhoneBuild = string.IsNullOrEmpty(parser.GetValue("IsPhoneBuild")) ? (bool?)null : parser.GetBoolValue("IsPhoneBuild");
            Platform = parser.GetEnum<RuntimePlatform>("Platform");
        }

        /// <exception cref="System.IO.FileNotFoundException">thrown when the build ships no build config</exception>
        public static BuildConfig GetInstance()
        {
            lock (InstanceLock)
            {
                if (instance == null)
                {
                    var parser = new ConfigParser();
                    parser.ParseResourceFile(ResourceName, "BuildConfig", false);
                    instance = new BuildConfig(parser);
                }

                return instance;
            }
        }

        public bool IsDebug { get; }

        public bool IsEditor => Application.isEditor;

        public string BuildNumber { get; }

        public bool? IsPhoneBuild { get; }

        public RuntimePlatform? Platform { get; }

        public string ApplicationDataPath => SystemConfig.ApplicationDataPath;
    }
}
