/*
 * Empty message class; its arrival triggers invalidation of cached category parts.
 */
namespace Sydenor.Backend.Avatar
{
    public class AvatarGenderChangedMessage
    {
        public AvatarGenderChangedMessage() { }
    }
}
