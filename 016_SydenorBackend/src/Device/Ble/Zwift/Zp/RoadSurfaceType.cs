/*
 * Protobuf enum of road surface types, numbered 0 to 10 in the order listed.
 */
namespace Sydenor.Backend.Device.Ble.Zwift.Zp
{
    public enum RoadSurfaceType
    {
        /// <summary>
        /// Smooth tarmac is 0, so a message that omits the surface field decodes as smooth tarmac
        /// and not as an unknown surface.
        /// </summary>
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_SMOOTH_TARMAC")] RoadSurfaceSmoothTarmac = 0,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_BRICK_ROAD")] RoadSurfaceBrickRoad = 1,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_HARD_COBBLES")] RoadSurfaceHardCobbles = 2,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_SOFT_COBBLES")] RoadSurfaceSoftCobbles = 3,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_NARROW_WOODEN_PLANKS")] RoadSurfaceNarrowWoodenPlanks = 4,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_WIDE_WOODEN_PLANKS")] RoadSurfaceWideWoodenPlanks = 5,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_DIRT")] RoadSurfaceDirt = 6,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_GRAVEL")] RoadSurfaceGravel = 7,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_CATTLE_GRID")] RoadSurfaceCattleGrid = 8,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_CONCRETE_FLAG_STONES")] RoadSurfaceConcreteFlagStones = 9,
        [global::Google.Protobuf.Reflection.OriginalName("ROAD_SURFACE_ICE")] RoadSurfaceIce = 10,
    }
}
