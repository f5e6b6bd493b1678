
namespace Sydenor.Backend.Route.TestRider
{
    /// <summary>
    /// Placement pattern for test riders on the route.
    /// </summary>
    public enum TestRidersMode
    {
        OnTheStart,
        UniformDistribution,
        RandomDistribution,
        StartSort,
        GroupSplit1,
        GroupSplit2,
        GroupMerge1,
        GroupMerge2
    }

    /// <summary>
    /// Constant keeps the same power in every iteration; ConstantRandom varies it within plus or
    /// minus 10 watts; Natural follows the route's elevation profile.
    /// </summary>
    public enum TestRiderMode
    {
        // neproměnný, v každý iteraci je výkon stejný a je nastaven přes number of watts
        Constant,

        // neproměnný, v každý iteraci je trochu jiný v rozmezí +/- 10 watts
        ConstantRandom,

        // proměnný, je dle elevation profile trasy
        Natural
    }

    public enum TestRiderGender
    {
        Male,
        Female,
        Random
    }

    public enum TestRiderSpeedSource
    {
        Power,
        Speed,
        Custom
    }

    public enum TestRiderRouteDistanceSource
    {
        Speed,
        Custom
    }
}
