/*
 * Container ids for the challenge map, progress and upgrade areas; each string equals its
 * constant's name.
 */
namespace Sydenor.Backend.LongTermChallenge.Content
{
    public static class LongTermChallengeContent
    {
        public const string MapContainerId = "MapContainerId";
        
        public const string ProgressContainerId = "ProgressContainerId";
        
        public const string UpgradeContainerId = "UpgradeContainerId";
    }
}
