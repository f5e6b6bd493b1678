/*
 * Builds view-ready avatar part and gender items by joining the user's own avatar data from the
 * info manager with the full parts catalogue from the parts manager. Most queries fetch the
 * catalogue and the user's current setup afresh, match parts by id (sometimes also by category),
 * then convert the matches through ConvertPart, which also asks the info manager whether each part
 * is owned and favourite. Gender is inferred from the catalogue entry of the first part in the
 * current setup. Setup changes go through a builder seeded with the current setup and saved back
 * through the info manager. ToggleBike keeps the one piece of instance state, so its calls
 * alternate between switching away and switching back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.User;
using PeldaRia.Logging;

namespace Sydenor.Backend.Avatar
{
    public class UserAvatarManager : EventAggregatorSubscriber, IUserAvatarManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug output needs both the avatar debug config switch and the logger's debug level to
        /// be on.
        /// </summary>
        private static bool DebugLog => AppConfig.Debug.DebugAvatar && Log.IsDebugEnabled;

        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IAvatarPartsManager avatarPartsManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        
        /// <summary>
        /// Setup remembered by ToggleBike while the user is switched to the locally saved setup;
        /// null means no toggle is active and decides which way the next toggle goes.
        /// </summary>
        private UserAvatarSetup currentUserAvatarSetup = null;

        
        public UserAvatarManager(
            IAvatarInfoManager avatarInfoManager, 
            IAvatarPartsManager avatarPartsManager, 
            IEventAggregator messenger, 
            IAssetInstanceManager assetInstanceManager,
            IUserSettingsManager userSettingsManager) 
            : base(messenger, true) {
            this.avatarInfoManager = avatarInfoManager;
            this.avatarPartsManager = avatarPartsManager;
            this.assetInstanceManager = assetInstanceManager;
            this.userSettingsManager = userSettingsManager;
        }

        /// <summary>
        /// Returns the user's parts in one category, in the user's own order, keeping only ids
        /// found in that category of the catalogue and then only parts whose compatibility rules
        /// accept the current setup's parts in other categories. Each stage that leaves nothing
        /// logs an error and returns an empty list.
        /// </summary>
        public async Task<List<AvatarPartItem>> GetUserCategoryPartsAsync(string category)
        {
            var categoryParts = (await avatarInfoManager.GetUserAvatarCategoryPartsAsync(category)).Parts;
            List<PartDetailData> allParts = (await avatarPartsManager.GetAllAvailablePartsAsync()).Parts;

            var allCategoryParts = allParts.Where(acp => acp.Category == category).ToArray();

            //If something is missing due availability and change needs to be made
            var results = categoryParts.Select(x =>
                allCategoryParts.FirstOrDefault(p => x == p.Id)).Where(x => x != null).ToList();
            
            if (results.Count == 0)
            {
                Log.Error("No parts to list in the category {Category}!", category);
                return new List<AvatarPartItem>();
            }
            
            if (DebugLog) Log.Debug("Count {Count} before filtering", results.Count);

            // Parts from other categories in the current setup, used to check compatibility; setup
            // parts missing from the catalogue are skipped.
            var currentSetup = (await avatarInfoManager.GetCurrentUserAvatarSetupAsync()).Parts
                .Where(x => x.Category != category)
                .Select(x => allParts.FirstOrDefault(p => p.Category == x.Category && p.Id == x.Id))
                .Where(p => p != null)
                .ToArray();

            // A part passes only if, for every category key in CompatibleParentParts, the setup's
            // part in that category has one of the listed ids; a part with no entries always
            // passes. Example: a rule {frame: [a, b]} rejects the part when the current frame is
            // c.
            results = results.Where(x =>
            {
                foreach (var compatiblesInCategory in x.CompatibleParentParts)
                {
                    // First throws InvalidOperationException when no resolved setup part covers
                    // that category.
                    var currentPart = currentSetup.First(p => p.Category == compatiblesInCategory.Key);
                    
                    if (compatiblesInCategory.Value.All(p => p != currentPart.Id))
                    {
                        return false;
                    }
                }

                return true;
            }).ToList();

            if (results.Count == 0)
            {
                Log.Error("No parts to list in the category {Category} due to the compatibility filtering!", category);
                return new List<AvatarPartItem>();
            }

            return await ConvertFromPartDetailDataList(results);
        }

        public async Task ToggleBike()
        {
            // Locally stored last avatar setup, used as the target when switching away from the
            // live setup.
            var userSetup = userSettingsManager.GetLocalSettings().LastAvatarSetup;

            // First call remembers the live setup and switches to the stored one; the next call
            // switches back to the remembered setup and clears it.
            if (currentUserAvatarSetup == null)
            {
                currentUserAvatarSetup = avatarInfoManager.GetCurrentUserAvatarSetup();
            }
            else
            {
                userSetup = currentUserAvatarSetup;
                currentUserAvatarSetup = null;
            }

            await this.SwitchAvatarSetup(avatarInfoManager, assetInstanceManager, userSetup);
        }

        public bool HasRoadBike()
        {
            // Compares the bike type reported for the asset instances against "road".
            return this.BikeType(assetInstanceManager) == "road";
        }

        /// <summary>
        /// Lists catalogue parts of the category whose gender equals the user's gender code, that
        /// have a price, and whose id is not among the user's parts for that category. The user's
        /// parts come from GetUserCategoryPartsAsync, so they are already filtered for
        /// compatibility.
        /// </summary>
        public async Task<List<AvatarPartItem>> GetUserCategoryPurchasableParts(string category)
        {
            var allCategoryParts = (await avatarPartsManager.GetAllAvailablePartsAsync()).Parts
                .Where(acp => acp.Category == category).ToArray();

            var userCategoryParts = await GetUserCategoryPartsAsync(category);

            var userGender = await GetUserAvatarGenderAsync();
            
            var parts = allCategoryParts.Where(p =>
            {
                if (p.Gender == userGender.Code)
                {
                    return p.Price.HasValue && !userCategoryParts.Any(ucp => ucp.Id == p.Id);
                }

                return false;
            });
            return await ConvertFromPartDetailDataList(parts);
        }

        /// <summary>
        /// Awaits each conversion in turn, so output order matches input order and one part's
        /// ownership and favourite lookups finish before the next part starts.
        /// </summary>
        private async Task<List<AvatarPartItem>> ConvertFromPartDetailDataList(IEnumerable<PartDetailData> parts)
        {
            var result = new List<AvatarPartItem>();

            foreach (var part in parts)
            {
                var convertedPart = await ConvertPart(part, avatarInfoManager);
                result.Add(convertedPart);
            }

            return result;
        }

        public async Task<List<AvatarPresetData>> GetUserAvatarPresets()
        {
            // Passes true to the info manager's preset query, while GetPresetById passes false.
            return await avatarInfoManager.GetAvatarPresetsAsync(true);
        }

        public async Task<AvatarPresetData> GetDefaultPresetForGender(string gender)
        {
            // Single throws unless exactly one preset is marked default for the given gender.
            return (await GetUserAvatarPresets()).Single(preset => preset.DefaultForGender && preset.Gender == gender);
        }

        public async Task<List<AvatarGenderItem>> GetAllGendersAsync()
        {
            // The slug is used both as the Code that part genders are compared with and as input
            // to ConvertGender.
            var result = (await avatarPartsManager.GetAllGendersAsync()).Genders.Select(g => new AvatarGenderItem()
            {
                Id = g.Id,
                Title = g.Title,
                IconUrl = g.IconUrl,
                Gender = AvatarExtension.ConvertGender(g.Slug),
                Code = g.Slug
            }).ToList();

            return result;
        }

        public async Task<AvatarGenderItem> GetUserAvatarGenderAsync()
        {
            var avatarSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            return await GetGenderFromAvatarSetup(avatarSetup);
        }

        /// <summary>
        /// Infers gender from the catalogue entry of the setup's first part. Any exception on that
        /// path, such as an empty setup or a part missing from the catalogue, is logged and falls
        /// back to the first known gender; a found part whose gender matches no code yields null
        /// instead.
        /// </summary>
        public async Task<AvatarGenderItem> GetGenderFromAvatarSetup(UserAvatarSetup avatarSetup)
        {
            var allGenders = await GetAllGendersAsync();

            try
            {
                var allParts = await avatarPartsManager.GetAllAvailablePartsAsync();
                var userPart = allParts.Parts.First(p => p.Id == avatarSetup.Parts.First().Id);
                return allGenders.FirstOrDefault(g => g.Code == userPart.Gender);
            }
            catch (Exception e)
            {
                Log.Error(e, "Cannot load user avatar gender");
                
                return allGenders.First();
            }
        }

        public async Task<UserAvatarPartItem> GetCurrentSetupPartAsync(string category)
        {
            var currentSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            return GetPartFromAvatarSetup(category, currentSetup);
        }

        /// <summary>
        /// Returns null when the setup has no part in the category; otherwise copies only its id,
        /// color and category.
        /// </summary>
        public UserAvatarPartItem GetPartFromAvatarSetup(string category, UserAvatarSetup setup)
        {
            var currentPart = setup.Parts.FirstOrDefault(p => p.Category == category);

            if (currentPart == null)
            {
                return null;
            }

            var result = new UserAvatarPartItem()
            {
                Id = currentPart.Id,
                Color = currentPart.Color,
                Category = currentPart.Category
            };
            
            return result;
        }

        /// <summary>
        /// Seeds a builder with the current setup, lets the caller change it in place, then saves
        /// the built setup and returns what the info manager gives back.
        /// </summary>
        public async Task<UserAvatarSetup> SaveAndGetCurrentAvatarSetupAsync(Action<UserAvatarSetupBuilder> changeValuesFunc)
        {
            var builder = await GetAvatarSetupBuilderAsync();
            changeValuesFunc(builder);
            
            return await avatarInfoManager.SetCurrentAvatarSetupAsync(builder.Build());
        }

        public Task<UserAvatarSetup> GetCurrentUserAvatarSetupAsync()
        {
            return avatarInfoManager.GetCurrentUserAvatarSetupAsync();
        }

        /// <summary>
        /// Returns null, not a partial list, as soon as any setup part is missing from the
        /// catalogue. A part is marked locked when the current preset's entry for its category is
        /// locked; categories absent from the preset count as unlocked. First throws if the setup's
        /// PresetId matches no preset.
        /// </summary>
        public async Task<List<UserAvatarPartItem>> GetCurrentUserAvatarSetupPartsAsync()
        {
            var currentSetupParts = new List<UserAvatarPartItem>();

            var currentSetup = await GetCurrentUserAvatarSetupAsync();
            var presets = await GetUserAvatarPresets();
            var currentPresetDefinition = presets.First(p => p.Id == currentSetup.PresetId);
            var allParts = await avatarPartsManager.GetAllAvailablePartsAsync();

            foreach (var setupPart in currentSetup.Parts)
            {
                if (!allParts.Parts.Any(p => p.Id == setupPart.Id))
                {
                    return null;
                }

                currentSetupParts.Add(ConvertUserPart(allParts.Parts.First(p => p.Id == setupPart.Id), setupPart.Color, 
                    currentPresetDefinition.Parts.FirstOrDefault(p => p.Category == setupPart.Category)?.Locked ?? false));
            }
            
            return currentSetupParts;
        }

        /// <summary>
        /// Returns the category of each catalogue part that is in the current setup and offers more
        /// than one color; parts are matched by id alone, and the order follows the catalogue.
        /// </summary>
        public async Task<List<string>> GetColorableCategoriesInCurrentUserSetup()
        {
            var currentSetup = await GetCurrentUserAvatarSetupAsync();
            var allParts = await avatarPartsManager.GetAllAvailablePartsAsync();
            
            return allParts.Parts
                .Where(part => currentSetup.Parts.Any(currentSelectedPart => 
                                   currentSelectedPart.Id == part.Id && part.AvailableColors.Colors.Count > 1))
                .Select(part => part.Category).ToList();
        }

        /// <summary>
        /// Returns null for an id not in the catalogue; otherwise converts the part, with ownership
        /// and favourite state.
        /// </summary>
        public async Task<AvatarPartItem> GetAvatarPartItemById(string itemId)
        {
            var allParts = await avatarPartsManager.GetAllAvailablePartsAsync();
            var part = allParts.Parts.FirstOrDefault(p => p.Id == itemId);
            var userGender = (await GetUserAvatarGenderAsync()).Code;

            if (part == null)
            {
                return null;
            }
            
            // Swaps in the gender counterpart when one exists for the user's gender; otherwise the
            // part is kept even though its gender differs. If the counterpart is not in the
            // catalogue, the original part is kept.
            if (part.Gender != userGender && part.GenderRelatedParts.ContainsKey(userGender))
            {
                part = allParts.Parts.FirstOrDefault(p => p.Id == part.GenderRelatedParts[userGender]) ?? part;
            }

            return await ConvertPart(part, avatarInfoManager);
        }

        /// <summary>
        /// Unlike GetAvatarPartItemById, a part of another gender is always replaced: the indexer
        /// throws KeyNotFoundException when no counterpart is listed for that gender code, and null
        /// is returned when the counterpart id is not in the catalogue.
        /// </summary>
        public async Task<AvatarPart> GetAvatarPartForGender(string partId, AvatarGenderItem gender)
        {
            var allParts = await avatarPartsManager.GetAllAvailablePartsAsync();
            var part = allParts.Parts.FirstOrDefault(p => p.Id == partId);

            if (part == null)
            {
                return null;
            }

            if (part.Gender != gender.Code)
            {
                part = allParts.Parts.FirstOrDefault(p => p.Id == part.GenderRelatedParts[gender.Code]);
            }

            return (part != null) ? new AvatarPart() {Id = part.Id, Category = part.Category} : null;
        }
        
        /// <summary>
        /// A null current setup yields a builder over a new empty setup, so callers always get a
        /// builder.
        /// </summary>
        public async Task<UserAvatarSetupBuilder> GetAvatarSetupBuilderAsync()
        {
            var currentSetup = await avatarInfoManager.GetCurrentUserAvatarSetupAsync();
            return new UserAvatarSetupBuilder(currentSetup ?? new UserAvatarSetup());
        }

        public UserAvatarSetup GetCurrentUserAvatarSetup()
        {
            return avatarInfoManager.GetCurrentUserAvatarSetup();
        }

        /// <summary>
        /// Static, so the info manager is passed in; ownership and favourite state are awaited one
        /// after the other. Weight and aero ranks are set, and HasPhysicalProperties flagged, only
        /// for parts that have physical properties, computed from those properties and the part's
        /// category.
        /// </summary>
        private static async Task<AvatarPartItem> ConvertPart(PartDetailData item, IAvatarInfoManager avatarInfoManager)
        {
            var result = new AvatarPartItem
            {
                Id = item.Id,
                PreviewImageUrl = item.PreviewImageUrl,
                PromoImageUrl = item.PromoImageUrl,
                Description = item.Description,
                Title = item.Title,
                Gender = item.Gender,
                PartAssetId = item.PartAssetId,
                Category = item.Category,
                Subcategory = item.Subcategory,
                AvailableColors = item.AvailableColors,
                Price = item.Price,
                Owned = await item.UserOwnsPart(avatarInfoManager),
                IsFavourite = await item.IsPartUserFavourite(avatarInfoManager)
            };
            if (item.PhysicalProperties != null)
            {
                result.HasPhysicalProperties = true;
                result.WeightRank = BikePhysicalModelProperties.GetWeightRank(item.PhysicalProperties, item.Category);
                result.AeroRank = BikePhysicalModelProperties.GetAeroRank(item.PhysicalProperties, item.Category);
            }

            return result;
        }

        /// <summary>
        /// Color comes from the user's setup and Locked from the preset, while id, category and
        /// title come from the catalogue part.
        /// </summary>
        private static UserAvatarPartItem ConvertUserPart(PartDetailData item, string color, bool locked)
        {
            return new UserAvatarPartItem
            {
                Id = item.Id,
                Category = item.Category,
                Color = color,
                Title = item.Title,
                Locked = locked
            };
        }

        public async Task<AvatarPresetData> GetPresetById(string presetId)
        {
            // Passes false to the preset query and returns null when no preset has the id.
            return (await avatarInfoManager.GetAvatarPresetsAsync(false)).FirstOrDefault(p => p.Id == presetId);
        }
    }
}
