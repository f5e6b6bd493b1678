/*
 * A gender entry whose equality and hash depend only on Id, so two items with the same Id match in
 * sets and dictionaries whatever their other fields hold. Two items with a null Id are equal and
 * hash to 0. The GetType check means a subclass instance never equals an AvatarGenderItem.
 */
using Sydenor.Backend.User;

namespace Sydenor.Backend.Avatar.Model
{
    public class AvatarGenderItem 
    {
        public string Id { get; set; } // Guid
        public string Code { get; set; } // Id for resources
        public string Title { get; set; } // Title to display
        public string IconUrl { get; set; }
        public UserGender Gender { get; set; } // Flag to use instead of string slug

        private bool Equals(AvatarGenderItem other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.GetType() == GetType() && Equals((AvatarGenderItem) obj);
        }

        public override int GetHashCode()
        {
            return (Id != null ? Id.GetHashCode() : 0);
        }
    }
}
