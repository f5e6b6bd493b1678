using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Avatar
{
    /// <summary>
    /// Getters come in sync and async pairs; the summaries note the data may be computed locally,
    /// so the sync form can answer without awaiting.
    /// </summary>
    public interface IAvatarPartsManager
    {
        /// <summary>
        /// Get data of all available parts. During local calculations it could be synchronous
        /// </summary>
        /// <returns>Full list of all available parts</returns>
        Task<AllAvatarPartsData> GetAllAvailablePartsAsync(CancellationToken ct = default);
        
        /// <summary>
        /// Get data of all available parts. during local calculations it could be synchronous
        /// </summary>
        /// <returns>Full list of all available parts</returns>
        AllAvatarPartsData GetAllAvailableParts();
        
        /// <summary>
        /// Get data of part with given ID
        /// </summary>
        /// <param name="partId">Avatar part ID</param>
        /// <returns>Part data</returns>
        Task<PartDetailData> GetPartAsync(string partId, CancellationToken ct = default);
        
        /// <summary>
        /// Get data of part with given ID
        /// </summary>
        /// <returns>Part data</returns>
        PartDetailData GetPart(string partId);

        /// <summary>
        /// Get all available genders from parts
        /// </summary>
        /// <returns>List of all available genders in parts</returns>
        Task<AllAvatarGendersData> GetAllGendersAsync(CancellationToken ct = default);

        /// <summary>
        /// Takes no cancellation token, unlike the getters.
        /// </summary>
        Task ClearAsync();
    }
}
