/*
 * Backs the global challenge leaderboard controls. The friends-only toggle republishes the
 * leaderboard component's container, and the explore action opens the riders portal leaderboard.
 * The URL provider resolved in Awake is used both by the QR dialog path and by the browser path.
 */
using Sydenor.UI.UIToolkit.Detail;
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Messages;
using Sydenor.Backend.GlobalChallenge.Content;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using PeldaRia.UI;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.GlobalChallenge.Content.ControlComponents
{
    public class GlobalChallengeLeaderboardControlComponent : ViewController
    {
        private SydenorUrlProvider sydenorUrlProvider;
        
        protected override void Awake()
        {
            base.Awake();
            sydenorUrlProvider = IoC.Get<SydenorUrlProvider>();
        }
        
        public void ToggleFriendsOnly(bool isOn)
        {
            // The message addresses only the leaderboard component of a detail address built from
            // isOn, so its listeners can reload with the new filter. When messenger is null,
            // nothing is published.
            messenger?.PublishOnBackgroundThread(
                new ContainerUpdatedMessage(new GlobalChalleneDetailScreenAddress(isOn)
                    .WithComponent(nameof(GlobalChallengeLeaderboard))));
        }

        public async Task ExploreMoreRidersAsync()
        {
            if(!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var detailDialog = UIRect.Create<QRDialog>();
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(
                    detailDialog,
                    completed: () => detailDialog.SetData(QRDialogViewModelFactory.CreateGlobalChallengeExploreMore(sydenorUrlProvider))));
            }
            else
            {
                try
                {
                    // The authenticated URL is tried first. Any exception, thrown here or while
                    // opening it, falls back to the public leaderboard URL.
                    var authUrl = await sydenorUrlProvider.GetAuthUrl(RidersPortalAuthUrl.GlobalChallengeLeaderboard);
                    // The object may be destroyed during the await; Unity's overloaded equality
                    // makes this comparison true in that case, so no browser is opened.
                    if (this == null)
                    {
                        return;
                    }
                    UIUtils.OpenUrl(authUrl);
                }
                catch (Exception)
                {
                    UIUtils.OpenUrl(sydenorUrlProvider.GetPublicUrl(RidersPortalAuthUrl.GlobalChallengeLeaderboard.ToPublic()));
                }
            }
        }
    }
}
