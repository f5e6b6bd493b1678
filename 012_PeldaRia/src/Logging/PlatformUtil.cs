namespace PeldaRia.Logging
{
    internal static class PlatformUtil
    {
        private const string ConfigFileName = "NLog";
        private const string ConfigFileNameEditor = "NLogEditor";
        private const string ConfigFileNameDebug = "NLogDebug";
        private const string ConfigFileNameMobile = "NLogMobile";
        
        private static bool IsEditor
        {
            get
            {
#if UNITY_EDITOR
                return true;
#else
                return false;
#endif
            }
        }
        
        private static bool IsMobile
        {
            get
            {
#if UNITY_ANDROID || UNITY_IOS
                return true;
#else
                return false;
#endif
            }
        }
        
        private static bool IsDevBuildMacro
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
        
        private static bool IsDebugBuildMacro
        {
            get
            {
#if UNITY_DETAIL_DEBUG
                return true;
#else
                return false;
#endif
            }
        }
        
        public static string GetLogConfigFileName()
        {
            if (IsEditor)
                return ConfigFileNameEditor;
            if (IsMobile)
                return ConfigFileNameMobile;
            if (IsDevBuildMacro || IsDebugBuildMacro)
                return ConfigFileNameDebug;
            return ConfigFileName;
        }
    }
}
