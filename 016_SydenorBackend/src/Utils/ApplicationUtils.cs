using UnityEngine;

namespace Sydenor.Backend.Utils
{
    public static class ApplicationUtils
    {
        /// <summary>
        /// Forwards to the library's Quit with the same exit code; 0 when omitted.
        /// </summary>
        public static void Quit(int exitCode = 0)
        {
            global::PeldaRia.Utils.ApplicationUtils.Quit(exitCode);
        }
    }
}
