// Stand-in for UnityEngine.AssetBundleCreateRequest (the engine): the loading of an asset bundle.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
