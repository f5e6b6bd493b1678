// Stand-in for UnityEngine.SystemInfo (the engine): facts about the machine the player runs on.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "PC";

        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;

        public static string deviceName => Environment.MachineName;

        // The stand-in is the Windows player (see Application.platform); the text is the real OS's.
        public static OperatingSystemFamily operatingSystemFamily => OperatingSystemFamily.Windows;

        // Stable for this machine and user, as the engine's is for the device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha1 = SHA1.Create();
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        public static int processorCount => Environment.ProcessorCount;

        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();

        // A headless player has no graphics device, as the engine's null device reports.
        public static string graphicsDeviceName => "Null Device";

        public static string graphicsDeviceVendor => string.Empty;

        public static int graphicsMemorySize => 0;

        public static UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType => UnityEngine.Rendering.GraphicsDeviceType.Null;

        public static int graphicsShaderLevel => 0;
    }
}
