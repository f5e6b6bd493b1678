/*
 * The two physical properties used in avatar setup: Weight and Aero.
 */
namespace Sydenor.UI.UserProfile.AvatarSetup
{
    public enum PhysicalPropertyType
    {
        Weight,
        Aero
    }
}
