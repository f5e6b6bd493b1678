// The stand-in's own entry (not an engine API): the frame loop the engine runs. The start and the
// tests call it: SetDataFolder chooses where Application's folders and PlayerPrefs live, RunFrame
// runs one frame (Time, Start, FixedUpdate, Update, the video players, Invoke, coroutines, the main-thread
// SynchronizationContext, the UI Toolkit update, LateUpdate, destroys, end-of-frame coroutines), Run runs frames until
// Application.Quit, and RunRuntimeInitializeMethods calls the [RuntimeInitializeOnLoadMethod]
// methods of the given assemblies. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const float MaximumDeltaTime = 1f / 3f;

        private static readonly UnitySynchronizationContext context = new UnitySynchronizationContext();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        private static readonly List<(Object target, float time)> pendingDestroys = new List<(Object, float)>();
        private static string dataFolder;
        private static double lastFrameRealtime;
        private static float fixedTimeOwed;
        private static volatile bool quitRequested;

        internal static string CompanyName { get; private set; } = "Sydenor";
        internal static string ProductName { get; private set; } = "Sydenor";
        internal static string Version { get; private set; } = "1.0.0";

        // The context that runs work on the loop's thread; installed there as Current.
        public static SynchronizationContext MainThreadContext => context;

        // Whether the caller is on the thread that runs the loop.
        public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == context.MainThreadId;

        // Whether a thread has run the loop yet.
        public static bool HasMainThread => context.MainThreadId >= 0;

        internal static string DataFolder
        {
            get
            {
                if (dataFolder == null)
                    SetDataFolder(Path.Combine(Path.GetTempPath(), "sydenor-player"));
                return dataFolder;
            }
        }

        // Application.dataPath, persistentDataPath and temporaryCachePath lie under this folder.
        public static void SetDataFolder(string path)
        {
            dataFolder = Path.GetFullPath(path);
            Directory.CreateDirectory(Application.dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.Unload();
        }

        // What Application.companyName, productName and version answer.
        public static void SetProduct(string companyName, string productName, string version)
        {
            CompanyName = companyName;
            ProductName = productName;
            Version = version;
        }

        // Runs, in the order the engine does, every [RuntimeInitializeOnLoadMethod(loadType)] static
        // method of the assemblies.
        public static void RunRuntimeInitializeMethods(RuntimeInitializeLoadType loadType, params Assembly[] assemblies)
        {
            InstallContext();
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute == null || attribute.loadType != loadType || method.GetParameters().Length != 0)
                            continue;
                        try
                        {
                            method.Invoke(null, null);
                        }
                        catch (TargetInvocationException e)
                        {
                            Debug.LogException(e.InnerException ?? e);
                        }
                    }
                }
            }
        }

        public static void RunFrame()
        {
            InstallContext();
            AdvanceTime();

            var live = behaviours.ToArray();
            foreach (var behaviour in live)
            {
                if (behaviour.live && !behaviour.started && !behaviour.isDestroyed)
                {
                    behaviour.started = true;
                    behaviour.SendEngineMessage("Start");
                }
            }

            float frameDelta = Time.deltaTime;
            for (fixedTimeOwed += frameDelta; fixedTimeOwed >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; fixedTimeOwed -= Time.fixedDeltaTime)
            {
                // Only deltaTime switches to the fixed step here, so Time.time keeps the frame's
                // value during FixedUpdate; Unity's Time.time gives fixedTime when read inside
                // FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                CallOnLive(live, "FixedUpdate");
            }
            Time.deltaTime = frameDelta;

            CallOnLive(live, "Update");
            Video.VideoPlayer.UpdatePlayers();
            RunInvokes();
            StepCoroutines(false);
            context.Pump();
            UIElements.UIElementsRuntime.Update();
            CallOnLive(behaviours.ToArray(), "LateUpdate");
            RunPendingDestroys();
            StepCoroutines(true);
        }

        // Runs frames, at Application.targetFrameRate (60 when unset), until Application.Quit; then
        // calls OnApplicationQuit, raises Application.quitting, saves PlayerPrefs and destroys every
        // object.
        public static void Run()
        {
            while (!quitRequested)
            {
                double start = Time.RealtimeNow;
                RunFrame();
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                double rest = 1.0 / fps - (Time.RealtimeNow - start);
                if (rest > 0 && !quitRequested)
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.isDestroyed)
                    behaviour.SendEngineMessage("OnApplicationQuit");
            }
            Application.CallQuitting();
            PlayerPrefs.Save();
            foreach (var go in GameObject.All.ToArray())
            {
                if (go.transform.parent == null)
                    go.DestroyNow();
            }
            context.Pump();
            quitRequested = false;
        }

        internal static void RequestQuit() => quitRequested = true;

        internal static void ScheduleDestroy(Object target, float delay) => pendingDestroys.Add((target, Time.time + Math.Max(0f, delay)));

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in coroutines)
            {
                if (coroutine.owner == owner)
                    coroutine.Stop();
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay, float repeatRate) =>
            invokes.Add(new InvokeCall { Owner = owner, MethodName = methodName, Due = Time.time + delay, RepeatRate = repeatRate });

        // A null name cancels all of the owner's.
        internal static void CancelInvoke(MonoBehaviour owner, string methodName) =>
            invokes.RemoveAll(call => call.Owner == owner && (methodName == null || call.MethodName == methodName));

        private static void InstallContext()
        {
            context.MainThreadId = Thread.CurrentThread.ManagedThreadId;
            if (SynchronizationContext.Current != context)
                SynchronizationContext.SetSynchronizationContext(context);
        }

        private static void AdvanceTime()
        {
            double now = Time.RealtimeNow;
            // The first frame, which has no previous one, counts as one fixed step, as in the engine.
            float unscaledDelta = Time.captureDeltaTime > 0 ? Time.captureDeltaTime
                : Time.frameCount == 0 ? Time.fixedDeltaTime : (float)(now - lastFrameRealtime);
            lastFrameRealtime = now;
            Time.frameCount++;
            Time.unscaledDeltaTime = unscaledDelta;
            Time.unscaledTime += unscaledDelta;
            Time.deltaTime = Math.Min(unscaledDelta, MaximumDeltaTime) * Time.timeScale;
            Time.time += Time.deltaTime;
        }

        private static void CallOnLive(MonoBehaviour[] list, string message)
        {
            foreach (var behaviour in list)
            {
                if (behaviour.live && behaviour.started && !behaviour.isDestroyed)
                    behaviour.SendEngineMessage(message);
            }
        }

        private static void RunInvokes()
        {
            foreach (var call in invokes.ToArray())
            {
                if (Time.time < call.Due || !invokes.Contains(call))
                    continue;
                if (call.RepeatRate > 0f)
                    call.Due += call.RepeatRate;
                else
                    invokes.Remove(call);
                if (call.Owner.isDestroyed)
                    invokes.Remove(call);
                else if (!call.Owner.SendEngineMessage(call.MethodName))
                    Debug.LogError($"Trying to Invoke method: {call.Owner.GetType().Name}.{call.MethodName} couldn't be called.");
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                if (coroutine.CanResume(endOfFrame))
                    coroutine.Step();
            }
            coroutines.RemoveAll(c => c.finished);
        }

        private static void RunPendingDestroys()
        {
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var (target, _) in due)
                target.DestroyNow();
        }

        private sealed class InvokeCall
        {
            public MonoBehaviour Owner;
            public string MethodName;
            public float Due;
            public float RepeatRate;
        }
    }
}
