/*
 * Extension methods that move avatar setups between three shapes: the multiplayer message types
 * (RiderAvatarInfo), the backend model (UserAvatarSetup with AvatarPart lists), and the BFF
 * contract and request types. Alongside the conversions sit helpers that reshape a setup, such as
 * forcing a preset's clothing, recolouring skin or clothing, and building garage presets. Other
 * helpers ask IAvatarInfoManager about ownership and favourites, or derive bike physics from the
 * frame and wheels parts. Parts are identified by category strings, and the reshaping helpers keep
 * one part per category by removing every part of that category before adding a copy. The class
 * holds no state beyond its constant category arrays.
 */
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using Google.Protobuf.WellKnownTypes;
using MPCommon.Messages;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AvatarPart = Sydenor.Backend.Avatar.Model.AvatarPart;

namespace Sydenor.Backend.Avatar
{
    public static class AvatarExtension
    {
        /// <summary>
        /// Id given to the garage preset built by ToDefaultAvatarGaragePresetData.
        /// </summary>
        public const string DefaultCustomPresetId = "default_custom_preset";
        /// <summary>
        /// Categories recoloured by the skinColor argument of OverrideColors.
        /// </summary>
        private static readonly string[] SkinCategories = { "body", "head" };
        /// <summary>
        /// Categories that ApplyForcedPreset takes from the preset and that OverrideColors
        /// recolours with clothesColor.
        /// </summary>
        public static readonly string[] ClothesCategories = { "jersey", "bibs", "socks", "gloves", "helmet" };

        #region Rider Avatar

        /// <summary>
        /// Converts an MPCommon RiderAvatarInfo to a UserAvatarSetup.
        /// Only includes fields that the MPCommon object sends/supports.
        /// </summary>
        public static UserAvatarSetup ToAvatarSetup(this RiderAvatarInfo value)
        {
            // A null setup, or one without parts, yields null rather than an empty setup, so
            // callers must null-check the result.
            if (value == null || value.Parts == null || !value.Parts.Any())
                return null;

            // Only Category, Color and Id are copied into new part objects; other AvatarPart
            // fields such as Locked keep their defaults.
            return new UserAvatarSetup()
            {
                PresetId = value.PresetId,
                Parts = value.Parts.Select(p => new Sydenor.Backend.Avatar.Model.AvatarPart()
                {
                    Category = p.Category,
                    Color = p.Color,
                    Id = p.Id,
                }).ToList()
            };
        }
        /// <summary>
        /// Converts a UserAvatarSetup to an MPCommon RiderAvatarInfo.
        /// Only includes fields that the UserAvatarSetup has and that MPCommon supports.
        /// </summary>
        public static RiderAvatarInfo ToAvatarInfo(this UserAvatarSetup avatarSetup)
        {
            // The method never returns null: missing input gives an empty info object, which
            // callers can still send.
            var info = new RiderAvatarInfo();
            // A setup that has a PresetId but no parts also lands here, so its PresetId is not
            // carried over.
            if (avatarSetup == null || avatarSetup.Parts == null || !avatarSetup.Parts.Any())
                return info;

            info.PresetId = avatarSetup.PresetId;
            info.Parts = avatarSetup.Parts.Select(p => new RiderAvatarPartInfo()
            {
                Category = p.Category,
                Color = p.Color,
                Id = p.Id
            }).ToList();

            return info;
        }

        /// <summary>
        /// True when there is no preset id and no part with a non-empty Id. Example: PresetId ""
        /// with parts whose Ids are null and "" gives true. A setup with a PresetId but no parts
        /// gives false.
        /// </summary>
        public static bool IsNullOrEmpty(this UserAvatarSetup setup)
        {
            return setup == null ||
                   (string.IsNullOrEmpty(setup.PresetId) &&
                   (setup.Parts == null ||
                   !setup.Parts.Any(x => !string.IsNullOrEmpty(x.Id))));
        }

        #endregion

        #region Avatar

        public static UserGender ConvertGender(this string genderId)
        {
            // The match is exact and case-sensitive, so null, "Female" and any unknown value all
            // become Male.
            return genderId switch
            {
                "female" => UserGender.Female,
                "male" => UserGender.Male,
                _ => UserGender.Male,
            };
        }

        public static string ConvertGender(this UserGender genderId)
        {
            // Any value other than Female becomes "male", matching the string-to-enum default
            // above.
            return genderId switch
            {
                UserGender.Male => "male",
                UserGender.Female => "female",
                _ => "male",
            };
        }

        /// <summary>
        /// Returns the same instance when preset is null, and otherwise a new setup. The new setup
        /// keeps the input's PresetId, not the preset's, and a null input yields a setup holding
        /// only the preset's clothing and a null PresetId.
        /// </summary>
        public static UserAvatarSetup ApplyForcedPreset(this UserAvatarSetup avatarSetup, AvatarPresetData preset)
        {
            if (preset == null)
                return avatarSetup;

            // ToList gives a new list, so removals here leave the input's list intact. The parts
            // kept from the input are the same objects, so changing them later also changes the
            // input.
            var updatedParts = avatarSetup?.Parts?.ToList() ?? new List<AvatarPart>();

            foreach (var category in ClothesCategories)
            {
                // Only the preset's first part in each clothing category is used. Categories the
                // preset lacks keep the user's own part.
                var presetPart = preset.Parts.FirstOrDefault(x => x.Category == category);
                if (presetPart != null)
                {
                    // Every existing part in the category is removed, so duplicates in the input
                    // collapse to the single preset part.
                    updatedParts.RemoveAll(x => x.Category == category);
                    // A copy of the preset's part is added, so later colour overrides on the
                    // result do not change the preset's part.
                    updatedParts.Add(presetPart.DeepCopy());
                }
            }

            return new UserAvatarSetup { PresetId = avatarSetup?.PresetId, Parts = updatedParts };
        }

        /// <summary>
        /// Recolours the parts in place, and avatarSetup and its Parts must be non-null. A null or
        /// empty colour leaves that group untouched. Example: with skinColor set and clothesColor
        /// null, the body and head parts take the skin colour and the jersey keeps its own.
        /// </summary>
        public static void OverrideColors(this UserAvatarSetup avatarSetup, string skinColor, string clothesColor)
        {
            var parts = avatarSetup.Parts.ToList();

            if (!string.IsNullOrEmpty(skinColor))
            {
                foreach (var part in avatarSetup.Parts.Where(x => SkinCategories.Contains(x.Category)))
                {
                    part.Color = skinColor;
                }
            }

            if (!string.IsNullOrEmpty(clothesColor))
            {
                foreach (var part in avatarSetup.Parts.Where(x => ClothesCategories.Contains(x.Category)))
                {
                    part.Color = clothesColor;
                }
            }
        }

        public static async Task<bool> UserOwnsPart(this PartDetailData part, IAvatarInfoManager avatarInfoManager)
        {
            // Each call queries the manager for the ids the user holds in this part's category,
            // then checks whether part.Id is among them.
            var preset = await avatarInfoManager.GetUserAvatarCategoryPartsAsync(part.Category);

            return preset.Parts.Any(p => p == part.Id);
        }

        public static async Task<bool> UserOwnsPreset(this AvatarPresetData preset, IAvatarInfoManager avatarInfoManager)
        {
            // Ownership is decided by matching preset Id against the list the manager returns for
            // this call.
            var presets = await avatarInfoManager.GetAvatarPresetsAsync(true);

            return presets.Any(p => p.Id == preset.Id);
        }

        public static async Task<bool> IsPartUserFavourite(this PartDetailData part, IAvatarInfoManager avatarInfoManager)
        {
            var favouriteParts = await avatarInfoManager.GetUserFavouriteParts();
            // A null favourites list counts as not a favourite; comparing with true turns the
            // nullable result into false.
            return favouriteParts?.Any(id => id.Equals(part.Id)) == true;
        }

        #endregion

        #region Bike

        /// <summary>
        /// Null arguments throw. Any missing frame or wheels part, or any part the asset manager
        /// cannot resolve, falls back to DefaultRoad instead of failing.
        /// </summary>
        public static BikePhysicalModelProperties GetBikePropertiesFromSetup(this UserAvatarSetup avatarSetup, IAssetInstanceManager assetInstanceManager)
        {
            if (avatarSetup == null)
                throw new ArgumentNullException(nameof(avatarSetup));

            if (assetInstanceManager == null)
                throw new ArgumentNullException(nameof(assetInstanceManager));

            // If a category has several parts, the first one is used.
            var frame = avatarSetup.Parts?.FirstOrDefault(p => p.Category == "frame");
            var wheels = avatarSetup.Parts?.FirstOrDefault(p => p.Category == "wheels");

            if (frame == null || wheels == null)
                return BikePhysicalModelProperties.DefaultRoad;

            var framePartDetails = assetInstanceManager.GetPartData("frame", frame.Id);
            var wheelsetPartDetails = assetInstanceManager.GetPartData("wheels", wheels.Id);
            
            if (framePartDetails == null || wheelsetPartDetails == null)
                return BikePhysicalModelProperties.DefaultRoad;

            return GetBikePropertiesFromPartData(framePartDetails, wheelsetPartDetails);
        }

        private static BikePhysicalModelProperties GetBikePropertiesFromPartData(PartDetailData framePart, PartDetailData wheelsetPart)
        {
            // A part without physical properties also gives DefaultRoad, so a bike is never built
            // from half its data.
            if (framePart?.PhysicalProperties == null || wheelsetPart?.PhysicalProperties == null)
                return BikePhysicalModelProperties.DefaultRoad;

            // The frame's properties are passed first and the wheelset's second.
            return new BikePhysicalModelProperties(framePart.PhysicalProperties, wheelsetPart.PhysicalProperties);
        }

        public static string BikeType(this IUserAvatarManager userAvatarManager, IAssetInstanceManager assetInstanceManager)
        {
            // Reads the current setup's frame id and returns that frame part's Subcategory as the
            // bike type.
            var frameId = userAvatarManager.GetCurrentUserAvatarSetup().GetFrameId();
            var framePart = assetInstanceManager.GetPartData("frame", frameId);
            return framePart.Subcategory;
        }

        public static string GetFrameId(this UserAvatarSetup avatarSetup)
        {
            // Returns null if the setup, its parts or a frame part is missing.
            return avatarSetup?.Parts?.FirstOrDefault(part => part.Category == "frame")?.Id;
        }

        public static string GetWheelsetId(this UserAvatarSetup avatarSetup)
        {
            // Returns null if the setup, its parts or a wheels part is missing.
            return avatarSetup?.Parts?.FirstOrDefault(part => part.Category == "wheels")?.Id;
        }

        public static async Task SwitchAvatarSetup(this IUserAvatarManager userAvatarManager, IAvatarInfoManager avatarInfoManager, IAssetInstanceManager assetInstanceManager, UserAvatarSetup avatarSetup)
        {
            // The current setup is only used when no setup is passed in.
            UserAvatarSetup currentUserAvatarSetup = userAvatarManager.GetCurrentUserAvatarSetup();

            if (avatarSetup == null)
            {
                // A null setup is replaced by the current setup after ApplyForcedRoadBike has been
                // applied to it.
                avatarSetup = assetInstanceManager.ApplyForcedRoadBike(currentUserAvatarSetup);
            }

            // Any exception from saving is caught and dropped, so the returned task completes
            // normally even when the setup was not stored.
            try
            {
                await avatarInfoManager.SetCurrentAvatarSetupAsync(avatarSetup);
            }
            catch
            {
            }
        }

        #endregion
        
        #region Bff contract

        /// <summary>
        /// Null Parts in the contract stay null rather than becoming an empty list.
        /// </summary>
        public static UserAvatarSetup ToUserAvatarSetup(this UserAvatarContractData contractData)
        {
            if (contractData == null)
                return null;

            var avatarSetup = new UserAvatarSetup
            {
                PresetId = contractData.PresetId,
                Parts = contractData.Parts?.Select(p => new Sydenor.Backend.Avatar.Model.AvatarPart
                {
                    Id = p.Id,
                    Category = p.Category,
                    Color = p.Color,
                })
                .ToList(),
            };

            return avatarSetup;
        }

        /// <summary>
        /// Each part goes through ToAvatarPartRequest, so a null part in the list becomes a null
        /// entry in the request.
        /// </summary>
        public static SaveAvatarSetupRequestBody ToAvatarSetupRequestBody(this UserAvatarSetup setup)
        {
            if (setup == null)
                return null;

            var request = new SaveAvatarSetupRequestBody()
            {
                PresetId = setup.PresetId,
                Parts = setup.Parts?.Select(ToAvatarPartRequest).ToList(),
            };
            return request;
        }

        public static SoldeTia.Bff.Model.Requests.AvatarPart ToAvatarPartRequest(this Sydenor.Backend.Avatar.Model.AvatarPart part)
        {
            if (part == null)
                return null;

            var request = new SoldeTia.Bff.Model.Requests.AvatarPart()
            {
                Id = part.Id,
                Category = part.Category,
                Color = part.Color,
            };
            return request;
        }

        public static AllAvatarPresetsData ToAllAvatarPresetsData(this AvatarPresetsContractData contractData)
        {
            if (contractData == null)
                return null;

            // Null Presets stay null, and each preset is converted by ToAvatarPresetData.
            var presetsData = new AllAvatarPresetsData()
            {
                Presets = contractData.Presets?.Select(ToAvatarPresetData).ToList(),
            };

            return presetsData;
        }

        /// <summary>
        /// contractData is read without a null check, so it must be non-null. ColorableCategories
        /// and Parts default to empty lists, while AvailableColors may be null.
        /// </summary>
        public static AvatarPresetData ToAvatarPresetData(this AvatarPresetContractData contractData)
        {
            var presetData = new AvatarPresetData()
            {
                Id = contractData.Id,
                Title = contractData.Title,
                Description = contractData.Description,
                IconUrl = contractData.IconUrl,
                Gender = contractData.Gender,
                DefaultForGender = contractData.DefaultForGender,
                AvailableColors = ToAvatarColorsData(contractData.AvailableColors),
                ColorableCategories = contractData.ColorableCategories?.ToList() ?? new List<string>(),
                Parts = contractData.Parts?.Select(ToAvatarPart).ToList() ?? new List<AvatarPart>(),
                Price = contractData.Price,
                Owned = contractData.Owned
            };

            return presetData;
        }

        public static AvatarColorsData ToAvatarColorsData(this AvatarPartColorsContractData contractData)
        {
            if (contractData == null)
                return null;

            // The contract's ColorGradient flag becomes IsGradient, and Colors is copied into a
            // new list or left null.
            var colorsData = new AvatarColorsData()
            {
                IsGradient = contractData.ColorGradient,
                Colors = contractData.Colors?.ToList(),
            };
            return colorsData;
        }

        public static UserAvatarPresetsData ToUserAvatarPresetsData(this AvatarUserPresetsContractData contractData)
        {
            if (contractData == null)
                return null;

            // Presets is read without a null check, so the contract must carry a non-null list.
            var presetsData = new UserAvatarPresetsData()
            {
                Presets = contractData.Presets.ToList(),
            };

            return presetsData;
        }

        public static AvatarCategoriesData ToAvatarCategoriesData(this AvatarCategoriesContractData contractData)
        {
            if (contractData == null)
                return null;

            // Categories must be non-null, and a null entry in it becomes a null element in the
            // array.
            return new AvatarCategoriesData()
            {
                Categories = contractData.Categories.Select(x => ToAvatarCategoryData(x))
                                    .ToArray(),
            };
        }

        public static AvatarCategoryData ToAvatarCategoryData(this AvatarCategoryContractData contractData)
        {
            if (contractData == null)
                return null;

            // The contract's Slug becomes Id, and its Category becomes CategoryType.
            return new AvatarCategoryData()
            {
                Id = contractData.Slug,
                CategoryType = contractData.Category,
                Title = contractData.Title,
            };
        }

        public static AvatarCategoryTypesData ToAvatarCategoryTypesData(this AvatarCategoryTypesContractData contractData)
        {
            if (contractData == null)
                return null;

            return new AvatarCategoryTypesData()
            {
                Types = contractData.CategoryTypes.Select(x => ToAvatarCategoryTypeData(x)).ToArray(),
            };
        }

        public static AvatarCategoryTypeData ToAvatarCategoryTypeData(this AvatarCategoryTypeContractData contractData)
        {
            if (contractData == null)
                return null;

            // As with categories, the Slug becomes the Id.
            return new AvatarCategoryTypeData()
            {
                Id = contractData.Slug,
                Title = contractData.Title,
            };
        }

        public static AllAvatarPartsData ToAllAvatarPartsData(this AllAvatarPartsContractData contractData)
        {
            if (contractData == null)
                return null;

            // Parts must be non-null, and each is converted by ToPartDetailData.
            return new AllAvatarPartsData()
            {
                BucketUrl = contractData.AssetBundlesBucketUrl,
                Parts = contractData.Parts.Select(x => ToPartDetailData(x)).ToList(),
            };
        }

        public static PartDetailData ToPartDetailData(this AvatarPartItemContractData contractData)
        {
            if (contractData == null)
                return null;

            // The contract's Id is kept as Id and its Slug becomes PartAssetId. The three maps
            // must be non-null and are copied into new dictionaries.
            var partData = new PartDetailData()
            {
                Id = contractData.Id,
                Category = contractData.Category,
                Subcategory = contractData.Subcategory,
                PhysicalProperties = ToPhysicalPropertiesData(contractData.PhysicalProperties),
                Price = contractData.Price,
                PromoImageUrl = contractData.PromoImageUrl,
                PreviewImageUrl = contractData.PreviewImageUrl,
                Title = contractData.Title,
                Description = contractData.Description,
                Gender = contractData.Gender,
                PartAssetId = contractData.Slug,
                AvailableColors = ToAvatarColorsData(contractData.AvailableColors),
                DefaultChildParts = contractData.DefaultChildParts.ToDictionary(x => x.Key, x => x.Value),
                CompatibleParentParts = contractData.CompatibleParentParts.ToDictionary(x => x.Key, x => x.Value),
                GenderRelatedParts = contractData.GenderRelatedPartIds.ToDictionary(x => x.Key, x => x.Value),
            };

            return partData;
        }

        public static AllAvatarGendersData ToAllAvatarGendersData(this AvatarGendersContractData contractData)
        {
            if (contractData == null)
                return null;

            var genderData = new AllAvatarGendersData()
            {
                Genders = contractData.Genders?.Select(g => ToAvatarGenderData(g)).ToList(),
            };
            return genderData;
        }

        public static AvatarGenderData ToAvatarGenderData(this AvatarGenderContractData contractData)
        {
            if (contractData == null)
                return null;

            var genderData = new AvatarGenderData()
            {
                Id = contractData.Id,
                Title = contractData.Title,
                Slug = contractData.Slug,
                IconUrl = contractData.IconUrl
            };
            return genderData;
        }

        public static AvatarUserCategoryPartsData ToAvatarUserCategoryPartsData(this AvatarCategoryPartsContractData contractData)
        {
            if (contractData == null)
                return null;

            // Part ids are copied into a new list, or left null when the contract has none.
            var genderData = new AvatarUserCategoryPartsData()
            {
                Parts = contractData.Parts?.ToList(),
            };
            return genderData;
        }
        
        public static List<AvatarGaragePresetData> ToAllAvatarGaragePresetData(this AvatarCreatedPresetsContractData contractData)
        {
            // Returns null, not an empty list, when the contract or its list is missing.
            if (contractData == null || contractData.Presets == null)
                return null;

            return contractData.Presets.Select(ToAvatarGaragePresetData).ToList();
        }
        
        public static AvatarGaragePresetData ToDefaultAvatarGaragePresetData(this UserAvatarSetup avatarSetup)
        {
            if (avatarSetup == null)
                return null;

            // The Id is fixed to DefaultCustomPresetId and Title is left unset. Parts are
            // deep-copied, so edits to the garage preset do not reach the setup.
            return new AvatarGaragePresetData
            {
                Id = DefaultCustomPresetId,
                OriginalPresetId = avatarSetup.PresetId,
                Parts = avatarSetup.Parts?.Select(p => p.DeepCopy()).ToList() ?? new List<AvatarPart>()
            };
        }
        
        public static AvatarGaragePresetData ToAvatarGaragePresetData(this UserAvatarSetup avatarSetup)
        {
            if (avatarSetup == null)
                return null;

            // No Id is set, the Title comes from the translated default-title key, and parts are
            // deep-copied as above.
            return new AvatarGaragePresetData
            {
                OriginalPresetId = avatarSetup.PresetId,
                Title = I18n.Get("GarageDefaultPresetTitle"),
                Parts = avatarSetup.Parts?.Select(p => p.DeepCopy()).ToList() ?? new List<AvatarPart>()
            };
        }

        public static AvatarGaragePresetData ToAvatarGaragePresetData(this AvatarCreatedPresetContractData contractData)
        {
            if (contractData == null)
                return null;
            
            // Parts go through ToAvatarPart, so their Locked flag is carried over; null contract
            // parts become an empty list.
            return new AvatarGaragePresetData()
            {
                Id = contractData.Id,
                Title = contractData.Title,
                Gender = contractData.Gender,
                OriginalPresetId = contractData.OriginalPresetId,
                Parts = contractData.Parts?.Select(p => p.ToAvatarPart()).ToList() ?? new List<AvatarPart>()
            };
        }

        public static AvatarGaragePresetData ToAvatarGaragePresetData(this AvatarPresetData presetData)
        {
            if (presetData == null)
                return null;
            
            // Id and OriginalPresetId both take the preset's Id, and parts are deep-copied.
            return new AvatarGaragePresetData()
            {
                Id = presetData.Id,
                Title = presetData.Title,
                Gender = presetData.Gender,
                OriginalPresetId = presetData.Id,
                Parts = presetData.Parts?.Select(p => p.DeepCopy()).ToList() ?? new List<AvatarPart>()
            };
        }
        
        public static AvatarGaragePresetData ReplaceParts(this AvatarGaragePresetData presetData, List<AvatarPart> parts)
        {
            // Parts are applied in list order, so for two parts of the same category the later one
            // wins. Both parts and presetData.Parts must be non-null.
            foreach (var part in parts)
            {
                presetData.ReplacePart(part);
            }
            
            return presetData;
        }

        public static AvatarGaragePresetData ReplacePart(this AvatarGaragePresetData presetData, AvatarPart part)
        {
            // Every part of the category is removed, so the copy added next is the only one. The
            // replaced category moves to the end of the list.
            presetData.Parts.RemoveAll(x => x.Category == part.Category);
            presetData.Parts.Add(part.DeepCopy());
            
            return presetData;
        }
        
        public static AvatarGaragePresetData AddMissingParts(this AvatarGaragePresetData presetData, List<AvatarPart> parts)
        {
            foreach (var part in parts)
            {
                // Categories are checked against the list as it grows. Example: given two wheels
                // parts while the preset has none, only the first is added.
                if (!presetData.Parts.Any(x => x.Category == part.Category))
                {
                    presetData.Parts.Add(part.DeepCopy());
                }
            }
            
            return presetData;
        }
        
        public static PhysicalPropertiesData ToPhysicalPropertiesData(this PhysicalPropertiesContractData contractData)
        {
            if (contractData == null)
                return null;

            // Null spline parameter lists become empty lists, and Weight is copied as is.
            var spline = new PhysicalPropertiesData()
            {
                Weight = contractData.Weight,
                CdaSpline = contractData.CdaSplineParams?.Select(x => x.ToLinearSpline()).ToList() ?? new List<LinearSplinePointData>(),
                PteSpline = contractData.PteSplineParams?.Select(x => x.ToLinearSpline()).ToList() ?? new List<LinearSplinePointData>()
            };
            return spline;
        }

        public static LinearSplinePointData ToLinearSpline(this LinearSplinePointContractData contractData)
        {
            if (contractData == null)
                return null;

            // SlopePercent is copied into Slope unchanged, with no unit conversion.
            var spline = new LinearSplinePointData()
            {
                Slope = contractData.SlopePercent,
                Value = contractData.Value,
            };
            return spline;
        }

        public static AvatarPart ToAvatarPart(this AvatarPartContractData contractData)
        {
            if (contractData == null)
                return null;
            
            // Unlike the other part conversions in this class, this one carries the Locked flag.
            return new AvatarPart()
            {
                Id = contractData.Id,
                Category = contractData.Category,
                Color = contractData.Color,
                Locked = contractData.Locked
            };
        }

        #endregion
    }
}
