/*
 * Ride-next button kinds: again, recommended or normal.
 */
namespace Sydenor.UI.UIToolkit.RideNext
{
    public enum RideNextButtonType
    {
        Again,
        Recommended,
        Normal
    }
}
