// Stand-in for BelsadexForUnity.BelsadexRasterOverlay (the 3D-map renderer): the base of the
// components that drape raster imagery over a tileset. The renderer adds each overlay to the
// tileset beside it and takes it off again; it is not here, so nothing is fetched or drawn.
using UnityEngine;

namespace BelsadexForUnity
{
    public abstract class BelsadexRasterOverlay : MonoBehaviour
    {
        protected internal abstract void AddToTileset();

        protected internal abstract void RemoveFromTileset();
    }
}
