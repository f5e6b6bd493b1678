/*
 * Exposes the user's profile image URL and forwards challenge registration to the registration
 * manager. Both are resolved from the IoC container on Awake and again whenever a
 * UserMandatoryDataLoadedMessage is handled.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using PeldaRia.UI.Controller;
using System.Threading.Tasks;

namespace Sydenor.UI.GlobalChallenge
{
    public class GlobalChallengeTileControlComponent : ViewController, IHandle<UserMandatoryDataLoadedMessage>
    {
        private IGlobalChallengeRegistrationManager globalChallengeRegistrationManager;
        public string AvatarUrl { get; set; }

        protected override void Awake() 
        {
            base.Awake();
            Setup();
        }

        public void Handle(UserMandatoryDataLoadedMessage message)
        {
            // Resolving again here refreshes AvatarUrl with the user's data once it has loaded.
            Setup();
        }
        private void Setup() 
        {
            globalChallengeRegistrationManager = IoC.Get<IGlobalChallengeRegistrationManager>();
            AvatarUrl = IoC.Get<IUserProfileManager>().GetUser().ProfileImageUrl;
        }

        public Task RegisterToChallengeAsync()
        {
            // Passes no token, so the manager's default cancellation token is used.
            return globalChallengeRegistrationManager.RegisterForChallengeAsync();
        }
    }
}
