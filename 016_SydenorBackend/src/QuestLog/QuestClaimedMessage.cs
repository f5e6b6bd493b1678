/*
 * Declares an empty class that carries no data or behaviour.
 */
namespace Sydenor.Backend.QuestLog
{
    public class QuestClaimedMessage
    {
    }
}
