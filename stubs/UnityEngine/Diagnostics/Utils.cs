// Stand-in for UnityEngine.Diagnostics.Utils (the engine): the deliberate crash used to test crash
// reporting; the process ends at once, as the engine's crash ends the player.
using System;

namespace UnityEngine.Diagnostics
{
    public static class Utils
    {
        public static void ForceCrash(ForcedCrashCategory crashCategory)
        {
            Environment.FailFast("Forced crash: " + crashCategory);
        }
    }
}
