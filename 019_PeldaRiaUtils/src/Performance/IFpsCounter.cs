/*
 * Exposes a frame rate and a frame index, both read-only.
 */
namespace PeldaRia.Utils.Performance
{
    public interface IFpsCounter
    {
        public double Fps { get; }
        public long FrameIndex { get; }
    }
}
