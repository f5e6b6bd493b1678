// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (the engine): the bundle a request
// downloaded. The stand-in reads no bundle format (see AssetBundle): a successful download gives a
// bundle that holds no assets, a failed one none.
namespace UnityEngine.Networking
{
    public static class DownloadHandlerAssetBundle
    {
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            if (www == null || www.result != UnityWebRequest.Result.Success || www.downloadedData == null)
                return null;
            var path = new System.Uri(www.url, System.UriKind.RelativeOrAbsolute);
            var name = path.IsAbsoluteUri ? System.IO.Path.GetFileName(path.AbsolutePath) : System.IO.Path.GetFileName(www.url);
            return AssetBundle.CreateLoaded(name);
        }
    }
}
