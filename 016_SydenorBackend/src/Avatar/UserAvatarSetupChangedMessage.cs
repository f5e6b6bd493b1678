/*
 * Describes one avatar setup change as an immutable message holding the new setup, the setup it
 * started from, and how far saving got. The status values are fixed numbers: Started, Failed,
 * Skipped and Done.
 */
using Sydenor.Backend.Avatar.Model;

namespace Sydenor.Backend.Avatar
{
    public class UserAvatarSetupChangedMessage
    {
        public UserAvatarSetupChangedMessage(
            UserAvatarSetup newAvatarSetup, 
            UserAvatarSetup initialAvatarSetup, 
            Status savingStatus)
        {
            NewAvatarSetup = newAvatarSetup;
            InitialAvatarSetup = initialAvatarSetup;
            SavingStatus = savingStatus;
        }

        public UserAvatarSetup NewAvatarSetup { get; }
        
        public UserAvatarSetup InitialAvatarSetup { get; }
        
        public Status SavingStatus { get; }

        public enum Status
        {
            Started = 0,
            Failed = 1,
            Skipped = 2,
            Done = 3,
        }
    }
}
