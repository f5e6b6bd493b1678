/*
 * Shows a no-friends panel whose single button leads to friend management. When an external
 * browser may be used, it fetches an authenticated friends URL and opens it. If that fetch fails,
 * it falls back to the public friends URL. Without a browser it shows a QR dialog on the parent
 * screen instead. Set does nothing, because the panel has no container data to display.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Friend.Content.Container;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class NoFriendsContent : DetailContainerScript
    {
        private SydenorUrlProvider sydenorUrlProvider;
        
        public NoFriendsContent(VisualElement root, NoFriendsContainer container) : this(root)
        {
            InitContainer(container);
        }

        public NoFriendsContent(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<NoFriendsContainer>(Set);

            sydenorUrlProvider = Caliburn.Micro.IoC.Get<SydenorUrlProvider>();

            root.AssertQ<Button>().AsyncClicked(OpenManageFriendsAsync);
        }

        private void Set(NoFriendsContainer container)
        {
        }

        private async Task OpenManageFriendsAsync()
        {
            if (AppConfig.CanUseExternalBrowser)
            {
                try
                {
                    var url = await sydenorUrlProvider.GetAuthUrl(RidersPortalAuthUrl.Friends);
                    // After the await, the element may have been removed from the tree, so the URL
                    // is opened only if it is still attached.
                    if (IsDetached) return;
                    UIUtils.OpenUrl(url);
                }
                catch
                {
                    // Any failure while getting the auth URL leads here, and the public URL is
                    // opened without authentication.
                    UIUtils.OpenUrl(sydenorUrlProvider.GetPublicUrl(RidersPortalAuthUrl.Friends.ToPublic()));
                }
            }
            else
            {
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateFriends(sydenorUrlProvider));
                // With no parent screen, the dialog is created but never shown.
                ParentScreen?.ShowDialog(dialog);
            }
        }
    }
}
