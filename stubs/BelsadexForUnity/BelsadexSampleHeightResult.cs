// Stand-in for BelsadexForUnity.BelsadexSampleHeightResult (the 3D-map renderer): the heights a
// tileset sampled, one entry and one success flag per asked position.
using Unity.Mathematics;

namespace BelsadexForUnity
{
    public class BelsadexSampleHeightResult
    {
        public double3[] longitudeLatitudeHeightPositions { get; set; }

        public bool[] sampleSuccess { get; set; }
    }
}
