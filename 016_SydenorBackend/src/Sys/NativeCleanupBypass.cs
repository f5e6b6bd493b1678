/*
 * Outside the editor, installs a hidden, persistent object after the first scene loads. It records
 * Unity's quitting event, and when it is destroyed during quit it ends the process at once through
 * the Windows TerminateProcess call with exit code 0. Any shutdown work that would follow does not
 * run.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Sydenor.Backend.Sys
{
    public class NativeCleanupBypass : MonoBehaviour
    {
        bool quitting;

        [DllImport("kernel32.dll")]
        static extern System.IntPtr GetCurrentProcess();
        [DllImport("kernel32.dll")]
        static extern bool TerminateProcess(System.IntPtr process, uint exitCode);

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void Install()
        {
            if (Application.isEditor)
                return;
            var go = new GameObject("NativeCleanupBypass");
            go.hideFlags = HideFlags.HideAndDontSave;
            Object.DontDestroyOnLoad(go);
            go.AddComponent<NativeCleanupBypass>();
        }

        void Awake()
        {
            Application.quitting += OnQuitting;
        }

        void OnQuitting()
        {
            quitting = true;
        }

        void OnDestroy()
        {
            Application.quitting -= OnQuitting;
            // Without a preceding quit, destruction only unsubscribes from the quitting event.
            if (quitting) ExitImmediately();
        }

        static void ExitImmediately()
        {
            TerminateProcess(GetCurrentProcess(), 0);
        }
    }
}
