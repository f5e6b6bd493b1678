// Stand-in for UnityEngine.AssetBundle (the engine): a file of assets built by the editor. The
// stand-in reads no bundle format: a missing file gives no bundle, as in the engine, and an existing
// one gives a bundle that holds no assets. Loaded bundles are listed until unloaded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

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
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            lock (loaded)
                loaded.Add(bundle);
            return bundle;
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

        // The bundle holds no assets: no asset of any name, and an empty list.
        public T LoadAsset<T>(string name) where T : Object => null;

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
