// Stand-in for BelsadexForUnity.Belsadex3DTileset (the 3D-map renderer): a streamed terrain tileset;
// it keeps its settings and loads no tiles. The only source the code asks for is the bare ellipsoid,
// so every sampled height is zero and the tileset counts as fully loaded; a load failure is never raised.
using System;
using System.Threading.Tasks;
using Unity.Mathematics;
using UnityEngine;

namespace BelsadexForUnity
{
    public class Belsadex3DTileset : MonoBehaviour
    {
#pragma warning disable CS0067
        public static event Action<Belsadex3DTilesetLoadFailureDetails> OnBelsadex3DTilesetLoadFailure;
#pragma warning restore CS0067

        public bool createPhysicsMeshes { get; set; } = true;

        public long ionAssetID { get; set; }

        public BelsadexDataSource tilesetSource { get; set; }

        public float maximumScreenSpaceError { get; set; } = 16f;

        public uint maximumSimultaneousTileLoads { get; set; } = 20;

        public bool preloadAncestors { get; set; } = true;

        public bool preloadSiblings { get; set; } = true;

        public long maximumCachedBytes { get; set; }

        public uint loadingDescendantLimit { get; set; } = 20;

        // Percent of the tiles needed for the current view that are loaded.
        public float ComputeLoadProgress() => 100f;

        // Each position keeps its longitude and latitude and takes the ellipsoid's height, zero.
        public Task<BelsadexSampleHeightResult> SampleHeightMostDetailed(params double3[] longitudeLatitudeHeightPositions)
        {
            var positions = new double3[longitudeLatitudeHeightPositions.Length];
            var success = new bool[positions.Length];
            for (var i = 0; i < positions.Length; i++)
            {
                positions[i] = new double3(longitudeLatitudeHeightPositions[i].x, longitudeLatitudeHeightPositions[i].y, 0);
                success[i] = true;
            }
            return Task.FromResult(new BelsadexSampleHeightResult { longitudeLatitudeHeightPositions = positions, sampleSuccess = success });
        }
    }
}
