/*
 * Keeps a single running instance by opening a lock file in the persistent data folder
 * exclusively. The instance that gets the lock starts a named pipe server and returns true. Any
 * later instance fails to open the file, forwards the first com.sydenor deep link from its command
 * line over the pipe and returns false. Deep links arriving over the pipe go to subscribed
 * handlers, or wait as pending until the first Subscribe takes them. StopAsSingletonApp stops the
 * pipe and closes and deletes the lock file.
 */
using System;
using System.IO;
using NLog;
using Sydenor.Backend.Http.DeepLink.Messages;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.Backend.PlatformSpecific.Windows
{
    public static class WindowsAppSingleton
    {
        private const string LockName = "ROUVYWIN.lock";
        private const string PipeName = "ROUVYWIN-Pipe";

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public delegate void DeepLinkArgsReceivedDelegate(string msg);

        /// <summary>
        /// The handler chain and pending args are shared by the pipe callback and subscribers, so
        /// both are only touched under subscribersLock; just one pending value is kept, a newer one
        /// replaces it.
        /// </summary>
        private static DeepLinkArgsReceivedDelegate deepLinkArgsReceived;
        private static readonly object subscribersLock = new object();
        private static string pendingDeepLinkArgs;
        private static string lockFileName;
        private static FileStream lockFile;
        private static WindowsAppPipeServer pipe;

        public static bool StartAsSingletonApp()
        {
            // The path is kept so StopAsSingletonApp deletes the same file.
            lockFileName = Path.Combine(Application.persistentDataPath, LockName);

            if (LockFile(lockFileName))
            {
                StartServer();
                return true;
            }
            else
            {
                SendDeepLinkArgsToServer();
                return false;
            }
        }

        public static void StopAsSingletonApp()
        {
            // Both steps are null-guarded, so a second call, or a call in an instance that never
            // got the lock, does nothing.
            if (pipe != null)
            {
                pipe.Stop();
                pipe = null;
            }

            // Closing first releases the exclusive handle, which on Windows would block the
            // delete.
            if (lockFile != null)
            {
                lockFile.Close();
                lockFile = null;
                File.Delete(lockFileName);
            }
        }

        // Returns the deep link args for a cold start that arrived before the first subscriber,
        // or null when none have queued. Replay happens under the same lock as registration so
        // nothing can dispatch twice.
        public static string Subscribe(DeepLinkArgsReceivedDelegate handler)
        {
            lock (subscribersLock)
            {
                deepLinkArgsReceived += handler;
                string pending = pendingDeepLinkArgs;
                pendingDeepLinkArgs = null;
                return pending;
            }
        }

        public static void Unsubscribe(DeepLinkArgsReceivedDelegate handler)
        {
            lock (subscribersLock)
            {
                deepLinkArgsReceived -= handler;
            }
        }

        /// <summary>
        /// Only IOException counts as another instance holding the lock; other errors, such as
        /// missing permissions, propagate to the caller.
        /// </summary>
        private static bool LockFile(string lockPath)
        {
            try
            {
                // Do not allow additional process to acces locked file (only FileShare.None locks it
                // exclusively outside Windows too)
                lockFile = new FileStream(lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                return true;
            }
            catch (IOException)
            {
                // File already used by another process
                return false;
            }
        }

        private static void StartServer()
        {
            pipe = new WindowsAppPipeServer(PipeName);
            // ReceivedDeepLinkArgs is the callback for messages arriving on the pipe.
            pipe.Start(ReceivedDeepLinkArgs);
        }

        private static void SendDeepLinkArgsToServer()
        {
            // The first element is the executable path; it fails the scheme check and is skipped.
            string[] args = Environment.GetCommandLineArgs();

            foreach (string deepLinkArgs in args)
            {
                // Only the first absolute URI with the com.sydenor scheme is forwarded; any later
                // ones are ignored.
                if (!string.IsNullOrEmpty(deepLinkArgs) &&
                    Uri.TryCreate(deepLinkArgs, UriKind.Absolute, out Uri deepLinkUri) &&
                    deepLinkUri.Scheme == "com.sydenor")
                {
                    string logSafeUri = BaseSydenorDeepLinkMessage.ToLogSafeString(deepLinkUri);
                    try
                    {
                        WindowsAppPipeClient.SendMessageToServer(PipeName, deepLinkArgs);
                        Log.Info("Deeplink forwarded to the running instance [Uri: {Uri}]", logSafeUri);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Forwarding deeplink to the running instance failed [Uri: {Uri}]", logSafeUri);
                    }

                    // Returns even after a failed send, so no retry and no later argument is
                    // tried.
                    return;
                }
            }

            Log.Debug("No deeplink in command line args, nothing to forward to the running instance");
        }

        private static void ReceivedDeepLinkArgs(string msg)
        {
            DeepLinkArgsReceivedDelegate handler;
            lock (subscribersLock)
            {
                // The chain is copied under the lock and invoked outside it, so handlers run
                // without holding the lock and do not block Subscribe or Unsubscribe on other
                // threads.
                handler = deepLinkArgsReceived;
                if (handler == null)
                {
                    // No subscriber yet, the deeplink is handed over once a handler subscribes.
                    pendingDeepLinkArgs = msg;
                    Log.Debug("Deeplink args received from pipe before any subscriber, kept pending");
                    return;
                }
            }

            Log.Debug("Deeplink args received from pipe, dispatching to subscribers");
            handler(msg);
        }
    }
}
