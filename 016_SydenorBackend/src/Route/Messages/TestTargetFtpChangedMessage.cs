/*
 * Immutable message carrying a single integer target FTP value.
 */
namespace Sydenor.Backend.Route.Messages
{
    public class TestTargetFtpChangedMessage
    {
        public int TargetFtp { get; }

        public TestTargetFtpChangedMessage(int targetFtp)
        {
            TargetFtp = targetFtp;
        }
    }
}
