// Stand-in for BelsadexForUnity.BelsadexIonRasterOverlay (the 3D-map renderer): imagery from the
// renderer's own server draped over a tileset; it keeps its settings and fetches nothing.
namespace BelsadexForUnity
{
    public class BelsadexIonRasterOverlay : BelsadexRasterOverlay
    {
        public long ionAssetID { get; set; }

        public int maximumTextureSize { get; set; } = 2048;

        public int maximumSimultaneousTileLoads { get; set; } = 20;

        public long subTileCacheBytes { get; set; }

        protected internal override void AddToTileset()
        {
        }

        protected internal override void RemoveFromTileset()
        {
        }
    }
}
