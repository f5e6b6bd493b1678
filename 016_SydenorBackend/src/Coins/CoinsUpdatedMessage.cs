/*
 * Carries the coin balance published after the cached balance is updated.
 */
namespace Sydenor.Backend.Coins
{
    public class CoinsUpdatedMessage
    {
        public int NewAmount { get; private set; }

        public CoinsUpdatedMessage(int newAmount)
        {
            NewAmount = newAmount;
        }
    }
}
