namespace Sydenor.Backend.Network.Zeroconf
{
    /// <summary>
    /// Represents a contract for a browser providing a platform related instance of <see cref="INetServiceBrowser"/>
    /// </summary>
    public interface INetServiceBrowserFactory
    {
        /// <summary>
        /// Returns a new instance of <see cref="INetServiceBrowser"/> instance based on the platform
        /// </summary>
        INetServiceBrowser CreateServiceBrowser();
    }
}
