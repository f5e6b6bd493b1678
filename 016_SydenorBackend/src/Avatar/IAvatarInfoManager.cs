using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Avatar
{
    /// <summary>
    /// Each setup getter comes in sync and async forms; only the async members take a cancellation
    /// token.
    /// </summary>
    public interface IAvatarInfoManager
    {
        /// <summary>
        /// Get avatar setup of the current user
        /// </summary>
        /// <returns>Avatar setup of the current user</returns>
        Task<UserAvatarSetup> GetCurrentUserAvatarSetupAsync(CancellationToken ct = default);
        
        /// <summary>
        /// Get avatar setup of the current user
        /// </summary>
        /// <returns>Avatar setup of the current user</returns>
        UserAvatarSetup GetCurrentUserAvatarSetup();
        
        /// <summary>
        /// Get avatar setup of any user
        /// </summary>
        /// <returns>Avatar setup of any user</returns>
        UserAvatarSetup GetAnyUserAvatarSetup(string firebaseUid);
        
        /// <summary>
        /// Get avatar setup of any user
        /// </summary>
        /// <returns>Avatar setup of any user</returns>
        Task<UserAvatarSetup> GetAnyUserAvatarSetupAsync(string firebaseUid, CancellationToken ct = default);
        
        /// <summary>
        /// Set current user's avatar setup
        /// </summary>
        /// <returns>Avatar setup of the current user</returns>
        Task<UserAvatarSetup> SetCurrentAvatarSetupAsync(UserAvatarSetup setup, CancellationToken ct = default);
        
        /// <summary>
        /// Get all initial preset available for user
        /// </summary>
        /// <returns>List of initial presets available for user</returns>
        Task<List<AvatarPresetData>> GetAvatarPresetsAsync(bool onlyAvailableToUser = false, CancellationToken ct = default);

        /// <summary>
        /// Get all categories with parts
        /// </summary>
        /// <returns>List of categories with parts</returns>
        Task<IEnumerable<AvatarCategoryData>> GetAllAvatarCategoryAsync(CancellationToken ct = default);
        
        /// <summary>
        /// Get all parts in given category based on current user avatar setup
        /// </summary>
        /// <param name="categoryId">Avatar Category ID</param>
        /// <returns>List of parts in given category</returns>
        Task<AvatarUserCategoryPartsData> GetUserAvatarCategoryPartsAsync(string categoryId, CancellationToken ct = default);
        
        /// <summary>
        /// Get all category types
        /// </summary>
        /// <returns>List of all category types</returns>
        Task<IEnumerable<AvatarCategoryTypeData>> GetAvatarCategoryTypesAsync(CancellationToken ct = default);
        
        /// <summary>
        /// Get user favorite parts
        /// </summary>
        /// <returns>List of ids of available parts marked as favorite parts by user</returns>
        Task<List<string>> GetUserFavouriteParts(CancellationToken ct = default);

        /// <summary>
        /// Add an avatar part as (user's) favorite part
        /// </summary>
        Task AddFavouritePartAsync(string partId, CancellationToken ct = default);
        
        /// <summary>
        /// Removes an avatar part from (user's) favorite parts
        /// </summary>
        Task RemoveFavouritePartAsync(string partId, CancellationToken ct = default);

        /// <summary>
        /// Custom presets come back as AvatarGaragePresetData, a different type from the initial
        /// presets of GetAvatarPresetsAsync.
        /// </summary>
        Task<List<AvatarGaragePresetData>> GetCustomUserAvatarPresetsAsync(CancellationToken ct = default);
        /// <summary>
        /// Returns a string; originalPresetId is optional and stays null unless the caller gives
        /// one.
        /// </summary>
        Task<string> CreateCustomUserAvatarPreset(string title, List<AvatarPart> parts, string originalPresetId = null, CancellationToken ct = default);
        /// <summary>
        /// Takes the title and the part list together, the same inputs as creation, plus the preset
        /// ID.
        /// </summary>
        Task UpdateCustomUserAvatarPreset(string presetId, string title, List<AvatarPart> parts, string originalPresetId = null, CancellationToken ct = default);
        Task DeleteCustomUserAvatarPreset(string presetId, CancellationToken ct = default);
        
        /// <summary>
        /// Takes no cancellation token, unlike the other async members.
        /// </summary>
        Task ClearAsync();
    }
}
