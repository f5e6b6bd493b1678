/*
 * Lists the kinds of social group, with Club as 0.
 */
namespace Sydenor.Backend.Social.Model
{
    public enum GroupType
    {
        Club,
        Community
    }
}
