// Stand-in for UnityEngine.Resources (the engine): Load reads a text file from a "Resources" folder
// (under Application.dataPath, or beside the program, where parts ship theirs) as a TextAsset;
// missing art (a type with a non-public parameterless constructor) gives a blank placeholder;
// missing anything else gives null, as in the engine. Register (the stand-in's own entry) lets the start hand in the
// player's prefabs, built in code, and other assets: a load of such a path gives the asset, or a prefab's component of the type asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        // The stand-in's entry: the prefab (or other asset) that the player holds at this path.
        public static void Register(string path, Object prefab) => prefabs[path] = prefab;

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        private static Object Load(string path, Type type)
        {
            if (path == null)
                return null;
            if (prefabs.TryGetValue(path, out var prefab) && prefab)
                return prefab is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : prefab;
            if (loaded.TryGetValue((path, type), out var cached) && cached)
                return cached;
            var asset = type == typeof(TextAsset) ? LoadText(path) : CreatePlaceholder(type);
            if (asset == null)
                return null;
            asset.name = Path.GetFileName(path);
            asset.MarkAsAsset();
            loaded[(path, type)] = asset;
            return asset;
        }

        private static Object LoadText(string path)
        {
            foreach (var folder in Folders())
            {
                foreach (var extension in TextExtensions)
                {
                    var file = Path.Combine(folder, path + extension);
                    if (File.Exists(file))
                        return new TextAsset(File.ReadAllText(file));
                }
            }
            return null;
        }

        private static Object CreatePlaceholder(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
                return null;
            if (type == typeof(Texture))
                type = typeof(Texture2D);
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return constructor?.Invoke(null) as Object;
        }

        private static IEnumerable<string> Folders()
        {
            yield return Path.Combine(Application.dataPath, "Resources");
            yield return Path.Combine(AppContext.BaseDirectory, "Resources");
        }

        // Any asset at the path; with no type asked, missing art has no placeholder and gives null.
        public static Object Load(string path) => Load(path, typeof(Object));

        // Nothing is held for assets beyond what references keep, so there is nothing to free;
        // the operation completes at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }
}
