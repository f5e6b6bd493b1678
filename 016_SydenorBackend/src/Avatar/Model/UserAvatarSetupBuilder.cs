/*
 * Builds a UserAvatarSetup through fluent calls on one private instance, which starts empty or as
 * a deep copy of a source so the source itself is never changed. The preset methods replace the
 * preset id and the whole part list. The WithChangedPart family removes every part of the incoming
 * category before adding a copy. Build returns that same instance, so calls made after Build still
 * change it.
 */
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Avatar.Model
{
    public class UserAvatarSetupBuilder
    {
        private readonly UserAvatarSetup setup;

        public UserAvatarSetupBuilder()
        {
            setup = new UserAvatarSetup();
        }

        /// <summary>
        /// The source must not be null: DeepCopy would then return null and every later call would
        /// throw.
        /// </summary>
        public UserAvatarSetupBuilder(UserAvatarSetup source)
        {
            setup = source.DeepCopy();
        }

        public UserAvatarSetup Build()
        {
            return setup;
        }

        public UserAvatarSetupBuilder WithGaragePreset(AvatarGaragePresetData preset)
        {
            setup.PresetId = preset.Id;
            // The parts are deep-copied, so edits made through the builder never reach the preset.
            setup.Parts = preset.Parts.Select(x => x.DeepCopy()).ToList();
            return this;
        }

        public UserAvatarSetupBuilder WithPreset(AvatarPresetData preset)
        {
            setup.PresetId = preset.Id;
            setup.Parts = preset.Parts.Select(x => x.DeepCopy()).ToList();
            return this;
        }

        public UserAvatarSetupBuilder WithParts(List<AvatarPart> parts)
        {
            // Stores the given list itself, not a copy, so later builder calls add to and remove
            // from the caller's list.
            setup.Parts = parts;
            return this;
        }

        public UserAvatarSetupBuilder WithPart(AvatarPart part)
        {
            // Appends without removing anything, so a second part of the same category can remain
            // alongside the first.
            setup.Parts.Add(part);
            return this;
        }

        public UserAvatarSetupBuilder WithChangedPart(AvatarPart part)
        {
            // All parts of that category go first, so replacing a category that held two parts
            // leaves exactly one.
            setup.Parts.RemoveAll(x => x.Category == part.Category);
            setup.Parts.Add(part.DeepCopy());
            return this;
        }

        public UserAvatarSetupBuilder WithChangedPart(UserAvatarPartItem part)
        {
            // Title and Locked are not carried over, so the new part always has Locked false.
            return WithChangedPart(new AvatarPart {Category =part.Category, Color = part.Color, Id = part.Id});
        }

        public UserAvatarSetupBuilder WithChangedParts(List<UserAvatarPartItem> parts)
        {
            foreach (var part in parts)
            {
                WithChangedPart(part);
            }

            return this;
        }
        public UserAvatarSetupBuilder WithChangedParts(List<AvatarPart> parts)
        {
            foreach (var part in parts)
            {
                WithChangedPart(part);
            }

            return this;
        }

         /// <summary>
         /// Skips body, head and hair. For example, given a head part and a part of any other
         /// category, only the latter replaces its category.
         /// </summary>
         public UserAvatarSetupBuilder WithChangedEquipmentParts(List<AvatarPart> parts)
        {
            foreach (var part in parts)
            {
                if (part.Category == "body" || part.Category == "head" || part.Category == "hair") continue;
                WithChangedPart(part);
            }

            return this;
        }
    }
}
