// Stand-in for BelsadexForUnity.Belsadex3DTilesetLoadFailureDetails (the 3D-map renderer): what
// failed when a tileset could not load.
namespace BelsadexForUnity
{
    public struct Belsadex3DTilesetLoadFailureDetails
    {
    }
}
