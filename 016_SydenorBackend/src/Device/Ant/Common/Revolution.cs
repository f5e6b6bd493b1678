/*
 * A mutable pair of cumulative event count and raw time from one sensor reading.
 */
namespace Sydenor.Backend.Device.Ant.Common
{
    public struct Revolution
    {
        public ulong Count;
        public ulong RawTime;

        public override string ToString()
        {
            return $"Time: {RawTime}, Count: {Count}";
        }
    }
}
