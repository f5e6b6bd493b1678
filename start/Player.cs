using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Sydenor.Backend;
using UnityEngine;

namespace Sydenor.Start
{
    /// <summary>
    /// The engine's part of a start: the data folder, the [RuntimeInitializeOnLoadMethod] methods
    /// of the project's assemblies before the boot scene, the scene, then the methods that run
    /// after it. EngineLoop then runs the frames.
    /// </summary>
    public static class Player
    {
        private static readonly RuntimeInitializeLoadType[] BeforeScene =
        {
            RuntimeInitializeLoadType.SubsystemRegistration,
            RuntimeInitializeLoadType.AfterAssembliesLoaded,
            RuntimeInitializeLoadType.BeforeSplashScreen,
            RuntimeInitializeLoadType.BeforeSceneLoad,
        };

        public static void Start(string dataFolder)
        {
            EngineLoop.SetDataFolder(dataFolder);

            Assembly[] assemblies = ProjectAssemblies();
            foreach (RuntimeInitializeLoadType loadType in BeforeScene)
                EngineLoop.RunRuntimeInitializeMethods(loadType, assemblies);

            BootScene.Load();

            EngineLoop.RunRuntimeInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad, assemblies);
        }

        // The app's assembly and every assembly it uses that ships beside it and is built on the engine.
        private static Assembly[] ProjectAssemblies()
        {
            Assembly app = typeof(AppBootstrapper).Assembly;
            string folder = Path.GetDirectoryName(app.Location);
            var found = new List<Assembly> { app };
            for (int i = 0; i < found.Count; i++)
            {
                foreach (AssemblyName reference in found[i].GetReferencedAssemblies())
                {
                    if (found.Any(a => a.GetName().Name == reference.Name)
                        || !File.Exists(Path.Combine(folder, reference.Name + ".dll")))
                        continue;
                    found.Add(Assembly.Load(reference));
                }
            }

            // Only code built against the engine can carry the engine's attribute.
            string engine = typeof(EngineLoop).Assembly.GetName().Name;
            return found.Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine)).ToArray();
        }
    }
}
