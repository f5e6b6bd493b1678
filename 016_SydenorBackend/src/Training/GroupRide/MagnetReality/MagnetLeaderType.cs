/*
 * Tells whether a magnet leader is a net rider or a virtual rider.
 */
namespace Sydenor.Backend.Training.GroupRide.MagnetReality
{
	public enum MagnetLeaderType
	{
		NetRiderMagnet,
		VirtualRiderMagnet
	}
}
