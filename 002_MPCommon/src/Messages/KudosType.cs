/*
 * Kinds of kudos, chosen by the caller of SendKudos.
 */
namespace MPCommon.Messages
{
    public enum KudosType
    {
        Kudos,

        TakePull,

        FollowMe
    }
}
