// Stand-in for BelsadexForUnity.BelsadexDataSource (the 3D-map renderer): where a tileset's tiles come from.
namespace BelsadexForUnity
{
    public enum BelsadexDataSource
    {
        FromEllipsoid
    }
}
