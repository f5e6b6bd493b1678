using System.Threading.Tasks;

namespace Sydenor.Backend.UnityCloudServices
{
    /// <summary>
    /// Signs the user in to Unity Cloud Services.
    /// </summary>
    public interface IUnityServicesAuthenticationProvider
    {
        bool IsSignedIn { get; }

        /// <summary>
        /// Completes with whether the services were initialized and the user signed in.
        /// </summary>
        Task<bool> InitAsync();
    }
}
