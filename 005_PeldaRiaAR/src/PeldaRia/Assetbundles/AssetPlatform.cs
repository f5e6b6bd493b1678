namespace PeldaRia.Assetbundles
{
    /// <summary>
    /// The platforms asset bundles are built for: each has its own folder of bundles.
    /// </summary>
    public enum AssetPlatform
    {
        Windows,
        OSX,
        Android,
        iOS
    }
}
