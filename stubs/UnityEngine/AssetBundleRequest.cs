// Stand-in for UnityEngine.AssetBundleRequest (the engine): the loading of assets from a bundle.
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; }
    }
}
