/*
 * Maps Unity's RuntimePlatform to the short tag that keys per-platform ride-screen customization;
 * editor and player builds share a tag, and every unlisted platform maps to "unknown" and so
 * shares one entry.
 */
using UnityEngine;

namespace Sydenor.Backend.Training.Customization
{
    public static class RideScreenCustomizationExtensions
    {
        public static string ToPlatformTag(this RuntimePlatform platform) =>
            platform switch
            {
                RuntimePlatform.OSXEditor => "osx",
                RuntimePlatform.OSXPlayer => "osx",
                RuntimePlatform.WindowsPlayer => "win",
                RuntimePlatform.WindowsEditor => "win",
                RuntimePlatform.IPhonePlayer => "ios",
                RuntimePlatform.Android => "android",
                RuntimePlatform.tvOS => "tvos",
                _ => "unknown"
            };
    }
}
