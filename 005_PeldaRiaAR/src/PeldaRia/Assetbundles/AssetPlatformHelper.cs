using System;
using UnityEngine;

namespace PeldaRia.Assetbundles
{
    public static class AssetPlatformHelper
    {
        /// <summary>
        /// The bundles built for the platform the app runs on (the editor loads its desktop's).
        /// </summary>
        public static AssetPlatform GetAssetPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return AssetPlatform.Windows;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return AssetPlatform.OSX;
                case RuntimePlatform.Android:
                    return AssetPlatform.Android;
                case RuntimePlatform.IPhonePlayer:
                    return AssetPlatform.iOS;
                default:
                    throw new NotSupportedException($"No asset bundles are built for {Application.platform}");
            }
        }

        /// <summary>
        /// The name of the platform's folder of bundles, which is also the name of its manifest bundle.
        /// </summary>
        public static string GetString(AssetPlatform platform) => platform.ToString();
    }
}
