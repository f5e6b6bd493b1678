// Stand-in for UnityEngine.Networking.UnityWebRequestAssetBundle (the engine): a GET request whose
// response is an asset bundle.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, "GET");
    }
}
