// Stand-in for UnityEngine.SystemInfo (the engine): facts about the machine the player runs on.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => "PC";

        public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }
}
