// Stand-in for UnityEngine.GUIUtility (the engine): systemCopyBuffer is the clipboard; this player keeps
// it in the process (text copied is read back as it was set).
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = string.Empty;
    }
}
