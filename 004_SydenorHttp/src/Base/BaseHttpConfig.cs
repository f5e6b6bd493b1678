using Sydenor.Http;

namespace Sydenor.Http.Base
{
    public class BaseHttpConfig : IHttpConfig
    {
        public BaseHttpConfig(string appName, string appVersion, string lang, bool debugHttp, bool logHttpRequests)
        {
            AppName = appName;
            AppVersion = appVersion;
            Lang = lang;
            DebugHttp = debugHttp;
            LogHttpRequests = logHttpRequests;
        }

        /// <summary>
        /// The defaults use app name SYDENOR, version 1.0 and language "en", with both HTTP
        /// debugging and request logging turned off.
        /// </summary>
        public BaseHttpConfig() : this("SYDENOR", "1.0", "en", false, false)
        {
        }

        public bool DebugHttp { get; }

        public bool LogHttpRequests { get; }

        public string AppName { get; }

        public string AppVersion { get; }

        public string Lang { get; }
    }
}
