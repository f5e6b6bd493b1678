// Stand-in for UnityEngine.AssetBundleManifest (the engine): the manifest bundle's table of which
// bundles each bundle depends on. The stand-in reads no bundle format, so it knows of none.
namespace UnityEngine
{
    public class AssetBundleManifest : Object
    {
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }
}
