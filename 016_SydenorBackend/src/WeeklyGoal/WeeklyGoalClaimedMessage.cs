/*
 * Empty message type with no members, so it carries no data.
 */
namespace Sydenor.Backend.WeeklyGoal
{
    public class WeeklyGoalClaimedMessage
    {
    }
}
