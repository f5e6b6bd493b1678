using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Avatar
{
	/// <summary>
	/// Unlike IAvatarInfoManager, none of these members take a cancellation token.
	/// </summary>
	public interface IUserAvatarManager
	{
		/// <summary>
		///  Gets all category parts and marks them depending on user properties
		/// </summary>
		Task<List<AvatarPartItem>> GetUserCategoryPartsAsync(string category);

		/// <summary>
		/// Gets all category parts, that the user can purchase
		/// </summary>
		Task<List<AvatarPartItem>> GetUserCategoryPurchasableParts(string category);
		
		/// <summary>
		/// Gets all available genders from all parts
		/// </summary>
		Task<List<AvatarGenderItem>> GetAllGendersAsync();
		
		/// <summary>
		/// Gets user gender based on user setup part
		/// </summary>
		Task<AvatarGenderItem> GetUserAvatarGenderAsync();
		
		/// <summary>
		/// Gets gender from avatar setup
		/// </summary>
		Task<AvatarGenderItem> GetGenderFromAvatarSetup(UserAvatarSetup avatarSetup);

		/// <summary>
		/// Gets a part with given ID from user's current avatar setup
		/// </summary>
		Task<UserAvatarPartItem> GetCurrentSetupPartAsync(string category);
		
		/// <summary>
		/// Synchronous counterpart of GetCurrentSetupPartAsync that reads from a setup the caller
		/// passes in, not from the current one.
		/// </summary>
		UserAvatarPartItem GetPartFromAvatarSetup(string category, UserAvatarSetup setup);

		/// <summary>
		/// Sets user avatar setup and returns the new setup
		/// </summary>
		Task<UserAvatarSetup> SaveAndGetCurrentAvatarSetupAsync(Action<UserAvatarSetupBuilder> changeValuesFunc);
		
		/// <summary>
		/// Returns a builder of the same type that SaveAndGetCurrentAvatarSetupAsync passes to its
		/// callback.
		/// </summary>
		Task<UserAvatarSetupBuilder> GetAvatarSetupBuilderAsync();

		/// <summary>
		/// Gets user avatar setup
		/// </summary>
		UserAvatarSetup GetCurrentUserAvatarSetup();
		
		/// <summary>
		/// Async form of GetCurrentUserAvatarSetup.
		/// </summary>
		Task<UserAvatarSetup> GetCurrentUserAvatarSetupAsync();

		/// <summary>
		/// Gets user availability of given avatar presets
		/// </summary>
		Task<List<AvatarPresetData>> GetUserAvatarPresets();
		
		/// <summary>
		/// Gets BE default avatar preset based on given gender
		/// </summary>
		Task<AvatarPresetData> GetDefaultPresetForGender(string gender);

		/// <summary>
		/// Gets user's current avatar setup parts
		/// </summary>
		Task<List<UserAvatarPartItem>> GetCurrentUserAvatarSetupPartsAsync();
		
		/// <summary>
		/// Gets a list of all parts in user's avatar setup, that have colors.
		/// </summary>
		Task<List<string>> GetColorableCategoriesInCurrentUserSetup();
		
		/// <summary>
		/// Gets an item with given ID
		/// </summary>
		Task<AvatarPartItem> GetAvatarPartItemById(string itemId);
		
		/// <summary>
		/// Gets an avatar setup item with given ID
		/// </summary>
		Task<AvatarPresetData> GetPresetById(string presetId);
		
		/// <summary>
		/// Gets gender part with given part ID
		/// </summary>
		Task<AvatarPart> GetAvatarPartForGender(string partId, AvatarGenderItem gender);

		/// <summary>
		/// Toggles bike in user setup
		/// </summary>
		Task ToggleBike();

		/// <summary>
		/// Check if user has road bike bb_bic_cstm_hg_road in Bike category
		/// </summary>
		bool HasRoadBike();
	}
}
