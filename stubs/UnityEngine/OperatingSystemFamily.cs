// Stand-in for UnityEngine.OperatingSystemFamily (the engine): the family of the OS the player runs
// on; the stand-in is the Windows player.
namespace UnityEngine
{
    public enum OperatingSystemFamily
    {
        Windows = 2
    }
}
