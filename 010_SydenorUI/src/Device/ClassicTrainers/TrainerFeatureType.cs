/*
 * Two classic trainer features: resistance level and wheel size.
 */
namespace Sydenor.UI.Device.ClassicTrainers
{
    public enum TrainerFeatureType
    {
        ResistanceLevel,
        WheelSize,
    }
}
