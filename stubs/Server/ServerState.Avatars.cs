// Stand-in for the app's servers: the avatar garage (avatars.json): genders, categories, parts and
// presets, and the address of the parts' asset bundles on the CDN (Cdn/avatars/bundles: the
// manifest bundle named after the folder and a bundle per part, in the engine stand-in's form: the
// names of the assets each holds). A rider has an avatar setup (the default preset of the rider's
// gender until the garage saves one), the items bought, favourite parts and presets, presets made
// in the garage, and coins, which buy the priced parts and presets.
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        public AvatarCatalog Avatars { get; private set; }

        private void SeedAvatars() => Avatars = Seed<AvatarCatalog>("avatars.json");

        private bool Owns(Account rider, string itemId, int? price) => (price ?? 0) == 0 || rider.OwnedItems.Contains(itemId);

        /// <summary>
        /// The ids of the category's parts the rider owns (the free ones and those bought) of the
        /// avatar's gender, which the app reads off the setup's first part.
        /// </summary>
        public string[] OwnedParts(Account rider, string category)
        {
            lock (Gate)
            {
                var gender = Avatars.Parts.First(p => p.Id == AvatarOf(rider).Parts[0].Id).Gender;
                return Avatars.Parts.Where(p => p.Category == category && p.Gender == gender && Owns(rider, p.Id, p.Price)).Select(p => p.Id).ToArray();
            }
        }

        /// <summary>
        /// The presets, each marked owned when free or bought by the rider.
        /// </summary>
        public AvatarPresetsContractData Presets(Account rider)
        {
            lock (Gate)
                return new AvatarPresetsContractData
                {
                    Presets = Avatars.Presets.Select(p => new AvatarPresetContractData
                    {
                        Id = p.Id, Title = p.Title, Description = p.Description, IconUrl = p.IconUrl, Gender = p.Gender,
                        DefaultForGender = p.DefaultForGender, AvailableColors = p.AvailableColors, ColorableCategories = p.ColorableCategories,
                        Parts = p.Parts, Price = p.Price, Owned = Owns(rider, p.Id, p.Price)
                    }).ToArray()
                };
        }

        /// <summary>
        /// The rider's avatar: the setup saved in the garage, else the default preset of the
        /// rider's gender; a part not owned is marked locked.
        /// </summary>
        public UserAvatarContractData AvatarOf(Account rider)
        {
            lock (Gate)
            {
                var gender = rider.Profile.Gender == SoldeTia.Bff.Model.Basic.UserGender.Female ? "female" : "male";
                var setup = rider.Avatar ?? new UserAvatarContractData
                {
                    PresetId = Avatars.Presets.First(p => p.DefaultForGender && p.Gender == gender).Id,
                    Parts = Avatars.Presets.First(p => p.DefaultForGender && p.Gender == gender).Parts
                };
                return new UserAvatarContractData
                {
                    PresetId = setup.PresetId,
                    Parts = setup.Parts.Select(p => new AvatarPartContractData
                    {
                        Id = p.Id, Category = p.Category, Color = p.Color,
                        Locked = !Owns(rider, p.Id, Avatars.Parts.FirstOrDefault(part => part.Id == p.Id)?.Price)
                    }).ToArray()
                };
            }
        }

        public UserAvatarContractData SaveAvatar(Account rider, SaveAvatarSetupRequestBody setup)
        {
            lock (Gate)
                rider.Avatar = new UserAvatarContractData
                {
                    PresetId = setup.PresetId,
                    Parts = (setup.Parts ?? new List<AvatarPart>()).Select(p => new AvatarPartContractData { Id = p.Id, Category = p.Category, Color = p.Color }).ToArray()
                };
            return AvatarOf(rider);
        }

        /// <summary>
        /// Buys a priced part or preset with the rider's coins (an owned or free one costs
        /// nothing) and gives the balance left; null with the reason when the item is unknown or
        /// costs more than the rider has.
        /// </summary>
        public (int? Balance, string Refusal) Charge(Account rider, ChargeRequestBody body)
        {
            var price = body.ResourceType == ChargeRequestResourceType.Part
                ? Avatars.Parts.FirstOrDefault(p => p.Id == body.ResourceId) is { } part ? part.Price ?? 0 : (int?)null
                : Avatars.Presets.FirstOrDefault(p => p.Id == body.ResourceId) is { } preset ? preset.Price ?? 0 : null;
            lock (Gate)
            {
                if (price == null)
                    return (null, $"No {body.ResourceType.ToString().ToLowerInvariant()} has the id {body.ResourceId}.");
                if (Owns(rider, body.ResourceId, price))
                    return (rider.Coins, null);
                if (price > rider.Coins)
                    return (null, $"The item costs {price} coins and the wallet holds {rider.Coins}.");
                rider.Coins -= price.Value;
                rider.OwnedItems.Add(body.ResourceId);
                return (rider.Coins, null);
            }
        }

        /// <summary>
        /// Adds or removes a favourite part or preset of the rider.
        /// </summary>
        public void SetFavourite(Account rider, List<string> favourites, string id, bool favourite)
        {
            lock (Gate)
            {
                favourites.Remove(id);
                if (favourite)
                    favourites.Add(id);
            }
        }

        /// <summary>
        /// Keeps a preset made in the garage (a new one when id is null) and gives its id.
        /// </summary>
        public string SavePreset(Account rider, string id, CustomAvatarPresetRequestBody body)
        {
            lock (Gate)
            {
                var preset = rider.CreatedPresets.FirstOrDefault(p => p.Id == id);
                if (preset == null)
                {
                    preset = new AvatarCreatedPresetContractData { Id = id ?? Guid.NewGuid().ToString("N") };
                    rider.CreatedPresets.Add(preset);
                }
                var original = Avatars.Presets.FirstOrDefault(p => p.Id == body.OriginalPresetId);
                preset.Title = body.PresetTitle;
                preset.OriginalPresetId = body.OriginalPresetId;
                preset.Gender = original?.Gender ?? preset.Gender;
                preset.Parts = (body.Parts ?? new List<AvatarPart>()).Select(p => new AvatarPartContractData { Id = p.Id, Category = p.Category, Color = p.Color }).ToArray();
                return preset.Id;
            }
        }
    }

    public sealed partial class Account
    {
        /// <summary>
        /// The avatar setup saved in the garage; null until one is.
        /// </summary>
        public UserAvatarContractData Avatar { get; set; }

        /// <summary>
        /// The ids of the priced parts and presets the rider has bought.
        /// </summary>
        public List<string> OwnedItems { get; set; } = new List<string>();

        public List<string> FavouriteParts { get; set; } = new List<string>();

        public List<string> FavouritePresets { get; set; } = new List<string>();

        public List<AvatarCreatedPresetContractData> CreatedPresets { get; set; } = new List<AvatarCreatedPresetContractData>();

        public int Coins { get; set; }
    }

    /// <summary>
    /// The garage's catalog: where the parts' asset bundles are, genders, category types,
    /// categories, parts and presets.
    /// </summary>
    public sealed class AvatarCatalog
    {
        public string BucketUrl { get; set; }
        public AvatarGenderContractData[] Genders { get; set; }
        public AvatarCategoryTypeContractData[] CategoryTypes { get; set; }
        public AvatarCategoryContractData[] Categories { get; set; }
        public AvatarPartItemContractData[] Parts { get; set; }
        public AvatarPresetContractData[] Presets { get; set; }
    }
}
