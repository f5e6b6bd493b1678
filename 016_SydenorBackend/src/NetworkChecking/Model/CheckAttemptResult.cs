/*
 * Outcome of one check attempt: its status and measured round-trip time.
 */
namespace Sydenor.Backend.NetworkChecking.Model
{
    public class CheckAttemptResult
    {
        public CheckAttemptResultType Status { get; set; }
        public long RoundtripTime { get; set; }
    }
}
