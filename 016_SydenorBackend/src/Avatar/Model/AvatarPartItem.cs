/*
 * A display model of one avatar part that combines catalogue details, colour options, physical
 * ranks, price, and ownership and favourite flags. Equality and hashing use Id alone, so items
 * with the same Id count as one in sets and dictionaries even when their flags differ.
 */
using System;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarPartItem : IAvatarSetupListData
    {
        public string Id { get; set; } // Guid
        
        /// <summary>
        /// Marked obsolete in favour of PromoImageUrl, so every use is flagged with a warning.
        /// </summary>
        [Obsolete("Use PromoImageUrl instead")]
        public string IconUrl { get; set; }
        
        public string PreviewImageUrl { get; set; }
        public string PromoImageUrl { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Gender { get; set; } // Code
        public string PartAssetId { get; set; } // Code
        public string Category { get; set; } // Code

        public string Subcategory { get; set; }
        public AvatarColorsData AvailableColors { get; set; }
        
        public int WeightRank { get; set; }  // Weight Rank
        public int AeroRank { get; set; } // Aero Rank
        public bool HasPhysicalProperties { get; set; } // Flag to check wheter it has Aero and Weight Properties

        /// <summary>
        /// Null means no price is set, which is different from a price of 0.
        /// </summary>
        public int? Price { get; set; } // Price in Coins
        public bool Owned { get; set; }

        public bool IsFavourite { get; set; }

        private bool Equals(AvatarPartItem other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals an
            // AvatarPartItem even when the Ids match. A null Id equals another null Id.
            return obj.GetType() == GetType() && Equals((AvatarPartItem) obj);
        }

        public override int GetHashCode()
        {
            return (Id != null ? Id.GetHashCode() : 0);
        }
    }
}
