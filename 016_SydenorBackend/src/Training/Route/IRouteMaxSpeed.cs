/*
 * Returns a maximum speed for a given distance along the route.
 */
namespace Sydenor.Backend.Training.Route
{
	public interface IRouteMaxSpeed
	{
		double GetMaxSpeedAtDistance(double distance);
	}
}
