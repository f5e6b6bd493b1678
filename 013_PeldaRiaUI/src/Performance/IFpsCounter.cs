/*
 * Reports frames per second and a running frame index; the enum lists possible performance
 * bottlenecks.
 */
namespace PeldaRia.UI.Performance
{
    public interface IFpsCounter
    {
        double Fps { get; }
        long FrameIndex { get; }
    }

    public enum PerformanceBottleneck
    {
        Indeterminate,
        PresentLimited,
        CPU,
        GPU,
        Balanced,
        VsyncWait,
        DeviceWait
    }
}
