using UnityEngine;

namespace Sydenor.Backend.Utils
{
    public static class ApplicationUtils
    {
        /// <summary>
        /// Quits the app with the exit code; 0 when omitted.
        /// </summary>
        public static void Quit(int exitCode = 0)
        {
            Application.Quit(exitCode);
        }
    }
}
