/*
 * Camera distances from FirstPerson at zero to Far at three.
 */
namespace Sydenor.Backend.User.Settings
{
    public enum RiderCameraDistance
    {
        FirstPerson = 0,
        Near,
        Middle,
        Far
    }
}
