// Stand-in for the half of the Bing and Azure raster overlays that the interop generator writes: there
// the partial methods hand the overlay to the 3D-map renderer's native library, which adds it to the
// tileset beside it or takes it off. That library is not here, so nothing is fetched or drawn.
namespace BelsadexForUnity
{
    public partial class BelsadexBingMapsRasterOverlay
    {
        protected internal override partial void AddToTileset()
        {
        }

        protected internal override partial void RemoveFromTileset()
        {
        }
    }

    public partial class BelsadexAzureMapsRasterOverlay
    {
        protected internal override partial void AddToTileset()
        {
        }

        protected internal override partial void RemoveFromTileset()
        {
        }
    }
}
