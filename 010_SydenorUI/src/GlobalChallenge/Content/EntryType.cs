/*
 * Kinds of global challenge content entry: stage reward or description.
 */
namespace Sydenor.UI.GlobalChallenge.Content
{
    public enum EntryType
    {
        StageReward,
        Description,
    }
}
