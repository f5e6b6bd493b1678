/*
 * Container script whose single button sends the user to the riders-portal get-started page. Both
 * constructors register Set for loaded containers, and the one taking a container also initialises
 * with it. Where no external browser can be used, the click shows a QR dialog with the public
 * link. Otherwise it requests an authenticated link and opens it, falling back to the public link
 * if that request throws.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Social.Content.Container;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Detail;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
    public class GetStarted : DetailContainerScript
    {
        private readonly SydenorUrlProvider urlProvider;

        /// <summary>
        /// Chains to the root-only constructor first, so the handlers are registered before the
        /// container is passed to InitContainer.
        /// </summary>
        public GetStarted(VisualElement root, GetStartedContainer container) : this(root)
        {
            InitContainer(container);
        }

        public GetStarted(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<GetStartedContainer>(Set);
            urlProvider = IoC.Get<SydenorUrlProvider>();

            root.Q<Button>("Button").AsyncClicked(ButtonClicked, "get-started-button");
        }

        public void Set(GetStartedContainer container)
        {
        }

        private async Task ButtonClicked()
        {
            if (!AppConfig.CanUseExternalBrowser)
            {
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialGetStarted.ToPublic()).ToString(),
                    I18n.Get("SocialGetStartedContainerButton")));
                ParentScreen?.ShowDialog(dialog);
                return;
            }

            try
            {
                Uri authUrl =
                    await urlProvider.GetAuthUrl(RidersPortalAuthUrl.SocialGetStarted);

                // If the widget was detached from its panel while the link was awaited, nothing is
                // opened. This keeps a browser from popping up for a screen that has already
                // closed.
                if (Root.panel == null)
                {
                    return;
                }
                
                UIUtils.OpenUrl(authUrl);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.SocialGetStarted.ToPublic()));
            }
        }
    }
}
#nullable restore
