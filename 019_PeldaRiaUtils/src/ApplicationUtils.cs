using UnityEngine;

namespace PeldaRia.Utils
{
    public static class ApplicationUtils
    {
        /// <summary>
        /// Quits the app with the exit code.
        /// </summary>
        public static void Quit(int exitCode = 0)
        {
            Application.Quit(exitCode);
        }
    }
}
