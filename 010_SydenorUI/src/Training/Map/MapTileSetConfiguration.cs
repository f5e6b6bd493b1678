/*
 * Plain struct of tile streaming limits: screen-space error, concurrent loads, preloading flags,
 * cache sizes in bytes, a descendant limit and raster overlay settings.
 */
namespace Sydenor.UI.Training.Map
{
    public struct MapTileSetConfiguration
    {
        public float MaximumScreenSpaceError;
        public uint MaximumSimultaneousTileLoads;
        public bool PreloadAncestors;
        public bool PreloadSiblings;
        public long MaximumCachedBytes;
        public uint LoadingDescendantLimit;
        public int RasterOverlayMaxTextureSize;
        public long RasterOverlaySubTileCacheBytes;
    }
}
