namespace PeldaRia.Utils
{
    /// <summary>
    /// The logger of the utilities; null until the app sets one.
    /// </summary>
    public static class UtilsLog
    {
        public static IUtilsLogger Logger { get; set; }
    }
}
