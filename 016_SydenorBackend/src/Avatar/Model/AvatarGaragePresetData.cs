/*
 * A plain garage preset model with no JSON name attributes. Parts starts empty and is deep-copied
 * both by AvatarModelExtension and by UserAvatarSetupBuilder.WithGaragePreset.
 */
using System.Collections.Generic;
using Sydenor.Backend.Avatar.Model;
using System.Text.Json.Serialization;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarGaragePresetData  
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Gender { get; set; }
        public string OriginalPresetId { get; set; }
        public List<AvatarPart> Parts { get; set; } = new List<AvatarPart>();
    }
}
