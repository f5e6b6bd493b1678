/*
 * An empty marker message published after a successful challenge registration.
 */
namespace Sydenor.Backend.LongTermChallenge
{
    public class LongTermChallengeRefreshedMessage
    {
    }
}
