namespace Sydenor.Backend.Translation
{
    /// <summary>
    /// Translation keys that the code names through constants.
    /// </summary>
    public static class StringKeys
    {
        public const string DevicesHWInfoCloseButton = "DevicesHWInfoCloseButton";
    }
}
