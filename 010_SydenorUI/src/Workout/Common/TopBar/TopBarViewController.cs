/*
 * Feeds TopBarView with user, coin, career and subscription data and handles its button clicks.
 * Awake resolves the view and the managers. Start fills in the avatar and coin balance and the
 * career badge and level, then starts a background subscription fetch and forces a layout. After
 * that, message handlers keep the view current on career, coin and subscription updates and on the
 * subscription page's loading state.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Levels;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Subscription;
using Sydenor.Backend.User.Subscription.Model;
using Sydenor.Backend.Coins;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Subscription.Command;
using Sydenor.UI.UserProfile;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Workout.Common.TopBar
{
    public class TopBarViewController : ViewController, 
        Caliburn.Micro.IHandle<CareerInfoRefreshedMessage>, 
        Caliburn.Micro.IHandle<UserSubscriptionUpdatedMessage>, 
        Caliburn.Micro.IHandle<SubscriptionWebPageLoadingStateMessage>,
        Caliburn.Micro.IHandle<CareerLevelsRefreshedMessage>,
        Caliburn.Micro.IHandle<CoinsUpdatedMessage>
    {
        private TopBarView view;
        private IUserProfileManager userProfileManager;
        private IUserSubscriptionManager userSubscriptionManager;
        private CareerManager careerManager;
        private ICoinsManager coinsManager;
        private IAppCommandDispatcher commandDispatcher;
        
        protected override void Awake()
        {
            base.Awake();
            
            view = GetComponent<TopBarView>();
            userProfileManager = Caliburn.Micro.IoC.Get<IUserProfileManager>();
            userSubscriptionManager = Caliburn.Micro.IoC.Get<IUserSubscriptionManager>();
            careerManager = Caliburn.Micro.IoC.Get<CareerManager>();
            coinsManager = Caliburn.Micro.IoC.Get<ICoinsManager>();
            commandDispatcher = UIController.Instance.AppCommandDispatcher;
        }
        
        protected override void Start()
        {
            base.Start();
            
            var user = userProfileManager.GetUser();
            view.SetUser(user.ProfileImageUrl, coinsManager.GetBalance());

            UpdateCareer();
            // The fetch is not awaited, so the subscription button appears only once it finishes,
            // after Start's layout pass.
            SetSubscriptionAsync().AsyncCall();
            
            view.NeedsLayoutChildren = true;
            view.LayoutChildrenIfNeeded();
        }

        private async Task SetSubscriptionAsync()
        {
            try
            {
                var freshData = await userSubscriptionManager.GetUserSubscriptionAsync(false);
                view.SetSubscriptionButton(freshData);
            }
            catch (Exception exception)
            {
                // On failure, the manager's cached UserSubscription is used instead;
                // SetSubscriptionButton ignores it if it is null.
                log.Warn(exception, "Failed to get subscription info from manager");
                view.SetSubscriptionButton(userSubscriptionManager.UserSubscription);
            }
        }

        [UsedImplicitly]
        public void ShowSubscription()
        {
            var command = new ShowSubscriptionCommand();
            // Showing the subscription goes through the app command dispatcher instead of pushing
            // a screen here.
            commandDispatcher.Dispatch(command);   
        }

        [UsedImplicitly]
        public void ShowUserProfileScreen()
        {
            // Does nothing if a profile screen is already on the stack. Otherwise the stack is cut
            // back to its first screen, so the profile sits directly above it.
            if (Screens.GetScreen<ProfileScreenBase>() != null)
            {
                return;
            }
            
            Screens.PopToFirst();
            Screens.Push(new BasicScreenAddress(ScreenType.UserProfile));
        }

        public void UpdateCareer()
        {
            var currentMainLevel = careerManager.GetCurrentMainLevel();
            int currentLevel = GetCurrentCareerLevel();
            // When there is no main level or badge, the null-conditional chain hands the view a
            // null URL, which hides the career block.
            view.SetCareer(currentMainLevel?.BadgeData?.Url, currentLevel);
        }
        
        private int GetCurrentCareerLevel()
        {
            careerManager.GetCurrentLevel(out int savedLevelNumber);
            
            // The saved level is zero-based, while the bar shows one-based numbers: saved 0
            // displays 1, saved 4 displays 5, and -1 stays -1 so the view hides the level.
            return savedLevelNumber == -1 ? -1 :  savedLevelNumber + 1;
        }

        void Caliburn.Micro.IHandle<CareerInfoRefreshedMessage>.Handle(CareerInfoRefreshedMessage message)
        {
            UpdateCareer();
        }

        void Caliburn.Micro.IHandle<CareerLevelsRefreshedMessage>.Handle(CareerLevelsRefreshedMessage message)
        {
            UpdateCareer();
        }

        [UsedImplicitly]
        public void UpdateCareerTest()
        {
            UpdateCareer();
        }

        void Caliburn.Micro.IHandle<CoinsUpdatedMessage>.Handle(CoinsUpdatedMessage message)
        {
            view.UpdateCoins(message.NewAmount);
        }

        void Caliburn.Micro.IHandle<UserSubscriptionUpdatedMessage>.Handle(UserSubscriptionUpdatedMessage message)
        {
            // Updates that arrive after the controller is destroyed are dropped instead of being
            // applied to its view.
            if (IsDestroyed || message.CurrentUserSubscription == null)
            {
                return;
            }

            view.SetSubscriptionButton(message.CurrentUserSubscription);
        }

        void Caliburn.Micro.IHandle<SubscriptionWebPageLoadingStateMessage>.Handle(SubscriptionWebPageLoadingStateMessage message)
        {
            // The subscription web page's loading state switches the button to its disabled
            // loading text and back.
            view.ToggleSubscriptionButtonLoading(message.IsLoading);
        }
    }
}
