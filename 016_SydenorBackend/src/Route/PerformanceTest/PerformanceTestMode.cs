namespace Sydenor.Backend.Route.PerformanceTest
{
    public enum PerformanceTestMode
    {
        None,
        ConfigFile,
        DefaultPresets
    }
}
