using UnityEngine;

namespace PeldaRia.Configurations
{
    /// <summary>
    /// Facts fixed when the player was built, readable before any settings are loaded. The build
    /// flavour comes from the scripting define symbols: DEVELOPMENT_BUILD for the dev flavour,
    /// DEBUG_BUILD for the debug flavour; a release player defines neither.
    /// </summary>
    public static class SystemConfig
    {
        public static bool IsEditor => Application.isEditor;

        public static bool IsDevBuildMacro
        {
            get
            {
#if DEVELOPMENT_BUILD
                return true;
#else
                return false;
#endif
            }
        }

        public static bool IsDebugBuildMacro
        {
            get
            {
#if DEBUG_BUILD
                return true;
#else
                return false;
#endif
            }
        }

        /// <summary>
        /// Any non-release flavour.
        /// </summary>
        public static bool IsDev => IsDevBuildMacro || IsDebugBuildMacro;

        /// <summary>
        /// The folder the app keeps its data, settings and logs in.
        /// </summary>
        public static string ApplicationDataPath => Application.persistentDataPath;
    }
}
