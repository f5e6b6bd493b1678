/*
 * Holds preset streaming and cache settings for the map's 3D tileset and its raster overlay, for
 * different device classes. Each preset property builds a new MapTileSetConfiguration on every
 * access, so a caller can change the returned object without altering the preset.
 * ApplyConfigToTileSetAndOverlay copies one configuration onto both a Belsadex3DTileset and a
 * BelsadexIonRasterOverlay, so the two always share the same load limit.
 */
using BelsadexForUnity;
using UnityEngine;

namespace Sydenor.UI.Training.Map
{
    /// <summary>
    /// Predefined map tile set configurations.
    /// </summary>
    public static class MapTileSetConfigurations
    {
        /// <summary>
        /// OK for higher end devices.
        /// </summary>
        public static MapTileSetConfiguration Default => new()
        {
            MaximumScreenSpaceError = 16.0f,
            MaximumSimultaneousTileLoads = 20,
            PreloadAncestors = true,
            PreloadSiblings = true,
            MaximumCachedBytes = 1024 * 1024 * 1024 / 2,
            LoadingDescendantLimit = 20,

            RasterOverlayMaxTextureSize = 2048,
            RasterOverlaySubTileCacheBytes = 1024 * 1024 * 16
        };

        /// <summary>
        /// Meant for default or mid-end devices.
        /// </summary>
        public static MapTileSetConfiguration Medium => new()
        {
            MaximumScreenSpaceError = 64.0f,
            MaximumSimultaneousTileLoads = 20,
            PreloadAncestors = false,
            PreloadSiblings = false,
            MaximumCachedBytes = 1024 * 1024 * 256,
            LoadingDescendantLimit = 40,

            RasterOverlayMaxTextureSize = 1024,
            RasterOverlaySubTileCacheBytes = 1024 * 1024 * 16
        };

        /// <summary>
        /// Intended for our target android device (Amazon Fire 7)
        /// </summary>
        public static MapTileSetConfiguration LowEnd => new()
        {
            MaximumScreenSpaceError = 128.0f,
            MaximumSimultaneousTileLoads = 10,
            PreloadAncestors = false,
            PreloadSiblings = false,
            MaximumCachedBytes = 1024 * 1024 * 128,
            LoadingDescendantLimit = 100,

            RasterOverlayMaxTextureSize = 512,
            RasterOverlaySubTileCacheBytes = 1024 * 1024 * 8
        };

        /// <summary>
        /// Android devices: few simultaneous tile loads and a small cache.
        /// </summary>
        public static MapTileSetConfiguration Android => new()
        {
            MaximumScreenSpaceError = 64f,
            MaximumSimultaneousTileLoads = 5,
            PreloadAncestors = false,
            PreloadSiblings = false,
            MaximumCachedBytes = 1024 * 1024 * 64,
            LoadingDescendantLimit = 1000,

            RasterOverlayMaxTextureSize = 1024,
            RasterOverlaySubTileCacheBytes = 1024 * 1024 * 8
        };

        /// <summary>
        /// Copies only the six tileset settings; the raster overlay fields of the configuration are
        /// left for SetRasterOverlayConfiguration.
        /// </summary>
        private static void SetTilesetConfiguration(
            this Belsadex3DTileset tileset,
            MapTileSetConfiguration tileSetConfiguration)
        {
            tileset.maximumScreenSpaceError = tileSetConfiguration.MaximumScreenSpaceError;
            tileset.maximumSimultaneousTileLoads = tileSetConfiguration.MaximumSimultaneousTileLoads;
            tileset.preloadAncestors = tileSetConfiguration.PreloadAncestors;
            tileset.preloadSiblings = tileSetConfiguration.PreloadSiblings;
            tileset.maximumCachedBytes = tileSetConfiguration.MaximumCachedBytes;
            tileset.loadingDescendantLimit = tileSetConfiguration.LoadingDescendantLimit;
        }

        private static void SetRasterOverlayConfiguration(
            this BelsadexIonRasterOverlay overlay,
            MapTileSetConfiguration tileSetConfiguration)

        {
            overlay.maximumTextureSize = tileSetConfiguration.RasterOverlayMaxTextureSize;
            // The overlay reuses the tileset's simultaneous load limit, cast to int, instead of
            // having a separate value.
            overlay.maximumSimultaneousTileLoads = (int)tileSetConfiguration.MaximumSimultaneousTileLoads;
            overlay.subTileCacheBytes = tileSetConfiguration.RasterOverlaySubTileCacheBytes;
        }

        /// <summary>
        /// Applies the tileset settings first and then the overlay settings. Both objects are
        /// dereferenced, so neither may be null.
        /// </summary>
        public static void ApplyConfigToTileSetAndOverlay(
            MapTileSetConfiguration tileSetConfiguration,
            Belsadex3DTileset tileset,
            BelsadexIonRasterOverlay overlay)
        {
            tileset.SetTilesetConfiguration(tileSetConfiguration);
            overlay.SetRasterOverlayConfiguration(tileSetConfiguration);
        }
    }
}
