using System.IO;
using NLog;
using NLog.Config;
using UnityEngine;

namespace PeldaRia.Logging
{
    public static class LoggerConfigurator
    {
        private static bool isConfigured;

        public static void Configure(string applicationDataPath, string assetName)
        {
            if (isConfigured)
                return;

            NlogSetup();

            if (!LoadCustomConfig(applicationDataPath, assetName))
                LoadDefaultConfig(assetName);

            LogManager.ReconfigExistingLoggers();
            isConfigured = true;
        }
        
        public static void Configure(string applicationDataPath)
        {
            Configure(applicationDataPath, PlatformUtil.GetLogConfigFileName());
        }
        
        private static void NlogSetup()
        {
            LogManager.Setup().SetupExtensions(s => s
                    .RegisterTarget<BackgroundUnityConsoleTarget>("BackgroundUnityConsole")
#if !UNITY_WEBGL 
                    .RegisterLayoutRenderer<UnityApplicationLayoutRenderer>()
#endif
            );
        }

        private static bool LoadCustomConfig(string applicationDataPath, string assetName)
        {
            var configPath = Path.Combine(applicationDataPath, assetName + ".xml");
            var configPathDefault = Path.Combine(Application.streamingAssetsPath, assetName + ".xml");
            
            if (!File.Exists(configPath))
            {
                if (!File.Exists(configPathDefault))
                    return false;
                configPath = configPathDefault;
            }
            
            Debug.Log("Loading custom log config file: " + configPath);
            LogManager.LoadConfiguration(configPath);
            return true;
        }

        private static void LoadDefaultConfig(string assetName)
        {
            var assetTextFile = Resources.Load<TextAsset>(assetName);
            if (!assetTextFile) 
                return;
            
            var xmlText = assetTextFile.text;
            if (string.IsNullOrEmpty(xmlText))
            {
                Debug.LogError("Default log config not found.");
                return;
            }

            LogManager.Configuration = XmlLoggingConfiguration.CreateFromXmlString(xmlText);
        }
    }
}
