/*
 * Deep-copy helpers for avatar setups, garage presets and parts. Each returns null for null input.
 * Part lists are rebuilt element by element through the AvatarPart copy, so changing the copy's
 * list or its parts leaves the source untouched.
 */
using System.Linq;

namespace Sydenor.Backend.Avatar.Model
{
    public static class AvatarModelExtension
    {
        public static UserAvatarSetup DeepCopy(this UserAvatarSetup source)
        {
            if (source == null)
            {
                return null;
            }

            // Requires source.Parts to be non-null, because Select is called on it. A null entry
            // inside the list comes back as null in the copy.
            return new UserAvatarSetup
            {
                PresetId = source.PresetId, Parts = source.Parts.Select(p => p.DeepCopy()).ToList()
            };
        }

        public static AvatarGaragePresetData DeepCopy(this AvatarGaragePresetData source)
        {
            if (source == null)
            {
                return null;
            }

            return new AvatarGaragePresetData
            {
                Id = source.Id,
                Title = source.Title,
                Gender = source.Gender,
                OriginalPresetId= source.OriginalPresetId,
                Parts = source.Parts.Select(p => p.DeepCopy()).ToList()
            };
        }

        /// <summary>
        /// Creates a new instance with all four fields copied, so toggling Locked or changing Color
        /// on the copy does not touch the source.
        /// </summary>
        public static AvatarPart DeepCopy(this AvatarPart source)
        {
            if (source == null)
            {
                return null;
            }

            return new AvatarPart
            {
                Id = source.Id,
                Category = source.Category,
                Color = source.Color,
                Locked = source.Locked
            };
        }
    
    }
}
