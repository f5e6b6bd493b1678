// Stand-in for UnityEngine.AssetBundle (the engine): a file of assets built by the editor. The
// stand-in reads no editor format: a missing file gives no bundle, as in the engine, and an existing
// one gives a bundle whose LoadAsset finds the assets its text names, one a line, as blank
// placeholders of the type asked (the manifest bundle's "AssetBundleManifest", a part's prefab);
// any other file names none, and LoadAllAssets, with no type asked, gives none. Loaded bundles are
// listed until unloaded. RegisterPrefab (the stand-in's own entry) lets the start give each prefab
// what the player's prefabs in bundles carry (an avatar part its part data).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        private static System.Action<GameObject> buildPrefab;

        // The stand-in's entry: what a prefab that a bundle hands out is given.
        public static void RegisterPrefab(System.Action<GameObject> build) => buildPrefab = build;

        private AssetBundle()
        {
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.CompleteOnMainThread();
            return request;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path), assetNames = ReadAssetNames(path) };
            lock (loaded)
                loaded.Add(bundle);
            return bundle;
        }

        private string[] assetNames = new string[0];

        // The names a stand-in bundle lists: its lines, when the file is short text.
        private static string[] ReadAssetNames(string path)
        {
            var bytes = File.ReadAllBytes(path);
            if (bytes.Length > 4096 || System.Array.IndexOf(bytes, (byte)0) >= 0)
                return new string[0];
            return System.Text.Encoding.UTF8.GetString(bytes).Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            lock (loaded)
                return loaded.ToArray();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in GetAllLoadedAssetBundles())
                bundle.Unload(unloadAllObjects);
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var request = new AssetBundleRequest { allAssets = new Object[0] };
            request.CompleteOnMainThread();
            return request;
        }

        // The bundle holds no assets, so unloadAllLoadedObjects has none to destroy.
        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (loaded)
                loaded.Remove(this);
            DestroyNow();
        }

        // An asset the bundle names: a blank one of the type asked (a prefab is an inactive object).
        public T LoadAsset<T>(string name) where T : Object
        {
            if (System.Array.IndexOf(assetNames, name) < 0)
                return null;
            Object asset;
            if (typeof(T) == typeof(GameObject))
            {
                var prefab = new GameObject(name);
                prefab.SetActive(false);
                buildPrefab?.Invoke(prefab);
                asset = prefab;
            }
            else
            {
                var constructor = typeof(T).GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (constructor == null)
                    return null;
                asset = (Object)constructor.Invoke(null);
                asset.name = name;
            }
            asset.MarkAsAsset();
            return (T)asset;
        }

        public Object[] LoadAllAssets() => new Object[0];

        // A bundle made from downloaded data, listed as loaded.
        internal static AssetBundle CreateLoaded(string name)
        {
            var bundle = new AssetBundle { name = name };
            lock (loaded)
                loaded.Add(bundle);
            return bundle;
        }
    }
}
