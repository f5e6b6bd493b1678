/*
 * Plain data shapes for the avatar catalogue, user presets and favourites, and user zone tables.
 * None of the classes has behaviour beyond storing properties. The plural classes wrap arrays of
 * their single-item types: AllAvatarPartsContractData lists AvatarPartItemContractData items, and
 * presets hold AvatarPartContractData entries. Array properties have no initializer and stay null
 * until assigned. The three dictionaries on AvatarPartItemContractData start empty instead.
 */
namespace SoldeTia.Bff.Model.Response
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class AllAvatarPartsContractData
    {
        public string AssetBundlesBucketUrl { get; set; }

        public AvatarPartItemContractData[] Parts { get; set; }
    }

    [Serializable]
    public class AllUserZonesContractData
    {
        public UserZonesContractData[] Zones { get; set; }
    }

    [Serializable]
    public class UserZonesContractData
    {
        /// <summary>
        /// Type labels the items listed in Zones, and AllUserZonesContractData nests these groups
        /// again, so each zone item sits two arrays deep.
        /// </summary>
        public UserZonesTypeContractData Type { get; set; }

        public UserZoneItemContractData[] Zones { get; set; }
    }

    /// <summary>
    /// One band of a zone table, given both as a percentage range and as an absolute range; nothing
    /// here checks that each minimum is at most its maximum or that the two ranges agree.
    /// </summary>
    [Serializable]
    public class UserZoneItemContractData
    {
        public string Color { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public double PercentMin { get; set; }
        public double PercentMax { get; set; }
        public double AbsMin { get; set; }
        public double AbsMax { get; set; }
    }

    [Serializable]
    public class AvatarCategoryContractData
    {
        public string Id { get; set; }

        public string Slug { get; set; }

        public string Category { get; set; }

        public string Title { get; set; }
    }

    [Serializable]
    public class AvatarCategoriesContractData
    {
        public AvatarCategoryContractData[] Categories { get; set; }
    }


    /// <summary>
    /// Lists parts only as identifier strings, not as full AvatarPartItemContractData objects.
    /// </summary>
    public class AvatarCategoryPartsContractData
    {
        public string[] Parts { get; set; }
    }

    [Serializable]
    public class AvatarCategoryTypeContractData
    {
        public string Id { get; set; }

        public string Slug { get; set; }

        public string Title { get; set; }
    }

    [Serializable]
    public class AvatarCategoryTypesContractData
    {
        public AvatarCategoryTypeContractData[] CategoryTypes { get; set; }
    }

    /// <summary>
    /// A user-made preset: OriginalPresetId refers back to another preset by string id, and Parts
    /// holds part references with colour and lock state rather than catalogue items.
    /// </summary>
    [Serializable]
    public class AvatarCreatedPresetContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Gender { get; set; }

        public string OriginalPresetId { get; set; }

        public AvatarPartContractData[] Parts { get; set; }
    }

    [Serializable]
    public class AvatarCreatedPresetsContractData
    {
        public AvatarCreatedPresetContractData[] Presets { get; set; }
    }

    [Serializable]
    public class AvatarGendersContractData
    {
        public AvatarGenderContractData[] Genders { get; set; }
    }


    public class AvatarItemDetailContractData
    {
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so null and 0 are different states; reading .Value without a HasValue check
        /// throws when the price is absent.
        /// </summary>
        public int? Price { get; set; }
    }

    [Serializable]
    public class AvatarPartColorsContractData
    {
        public string[] Colors { get; set; }

        public bool ColorGradient { get; set; }
    }

    /// <summary>
    /// A part reference inside a preset: which part, its category, its colour, and whether it is
    /// locked.
    /// </summary>
    public class AvatarPartContractData
    {
        public string Id { get; set; }

        public string Category { get; set; }

        public string Color { get; set; }

        public bool Locked { get; set; }
    }

    [Serializable]
    public class AvatarPartItemContractData
    {
        public string Id { get; set; }

        public int? Price { get; set; }

        public string Category { get; set; }

        public string Gender { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Slug { get; set; }

        public string IconUrl { get; set; }

        public string PreviewImageUrl { get; set; }

        public string PromoImageUrl { get; set; }

        /// <summary>
        /// Starts as an empty dictionary, so a new instance can be indexed or added to at once; the
        /// public setter can still replace it with null, and Add with a key already present throws.
        /// </summary>
        public Dictionary<string, string> DefaultChildParts { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Maps each string key to an array of part ids, and is empty by default like
        /// DefaultChildParts.
        /// </summary>
        public Dictionary<string, string[]> CompatibleParentParts { get; set; } = new Dictionary<string, string[]>();

        public string Subcategory { get; set; }

        public PhysicalPropertiesContractData PhysicalProperties { get; set; }

        public AvatarPartColorsContractData AvailableColors { get; set; }

        /// <summary>
        /// Another string-to-string map that starts empty rather than null.
        /// </summary>
        public Dictionary<string, string> GenderRelatedPartIds { get; set; } = new Dictionary<string, string>();
    }

    public class AvatarPresetContractData
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string IconUrl { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// DefaultForGender is a plain flag; nothing stops several presets for one gender from all
        /// having it set.
        /// </summary>
        public bool DefaultForGender { get; set; }

        public AvatarPartColorsContractData AvailableColors { get; set; }

        public string[] ColorableCategories { get; set; }

        public AvatarPartContractData[] Parts { get; set; }

        /// <summary>
        /// Nullable like the part prices, so a missing price differs from 0, and Owned is stored
        /// separately from it.
        /// </summary>
        public int? Price { get; set; }

        public bool Owned { get; set; }
    }

    public class AvatarPresetsContractData
    {
        public AvatarPresetContractData[] Presets { get; set; }
    }

    /// <summary>
    /// Favourites are held as id strings for parts and presets, not as objects.
    /// </summary>
    [Serializable]
    public class AvatarUserFavouritesContractData
    {
        public string[] Parts { get; set; }

        public string[] Presets { get; set; }
    }

    [Serializable]
    public class AvatarUserPresetsContractData
    {
        public string[] Presets { get; set; }
    }
}
