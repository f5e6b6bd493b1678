// Stand-in for UnityEngine.Application (the engine): the Windows desktop player; its folders lie
// under the folder given to EngineLoop.SetDataFolder (persistent data under company and product, as
// the player keeps it); Quit ends EngineLoop.Run; OpenURL only logs.
using System;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void LowMemoryCallback();

        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        public static event LowMemoryCallback lowMemory;
        public static event Action<string> deepLinkActivated;

        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isPlaying => true;
        public static bool isEditor => false;

        public static string dataPath => Path.Combine(EngineLoop.DataFolder, "Data");
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath => Path.Combine(EngineLoop.DataFolder, companyName, productName);
        public static string temporaryCachePath => Path.Combine(EngineLoop.DataFolder, "Cache");

        public static string companyName => EngineLoop.CompanyName;
        public static string productName => EngineLoop.ProductName;
        public static string version => EngineLoop.Version;

        // The player was not started from a link.
        public static string absoluteURL => string.Empty;

        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        // The language of the current UI culture (its neutral form, such as "German" for de-AT);
        // a language the enum has no member for is Unknown.
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = System.Globalization.CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && !Equals(culture.Parent, System.Globalization.CultureInfo.InvariantCulture))
                    culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void Quit() => EngineLoop.RequestQuit();

        // Ends the frame loop; the process exits with the given code.
        public static void Quit(int exitCode)
        {
            Environment.ExitCode = exitCode;
            EngineLoop.RequestQuit();
        }

        // No browser is opened here: the request is only logged.
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        internal static void CallLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }

        internal static void CallQuitting() => quitting?.Invoke();
    }
}
