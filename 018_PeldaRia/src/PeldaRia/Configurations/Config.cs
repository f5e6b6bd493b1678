namespace PeldaRia.Configurations
{
    /// <summary>
    /// Debug switches that the app's settings copy into the libraries once they are loaded.
    /// </summary>
    public static class Config
    {
        public static bool DebugVideoPlayers { get; set; }
    }
}
