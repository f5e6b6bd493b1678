/*
 * Shows an event-creation button on a detail page and, when it is clicked, opens the riders portal
 * page for creating an event. The click handler first asks the URL provider for an authenticated
 * URL; if that throws, it opens the public URL instead.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Event.Content.Container;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.UI.Common;
using Sydenor.UI.UIToolkit.Common.Elements;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class EventCreate : DetailContainerScript
    {
        private readonly SydenorUrlProvider urlProvider;
        public EventCreate(VisualElement root, EventCreateContainer container) : this(root)
        {
            InitContainer(container);
        }

        public EventCreate(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<EventCreateContainer>(Set);
            urlProvider = Caliburn.Micro.IoC.Get<SydenorUrlProvider>();
            // AsyncClicked runs ButtonClicked on each click of the element named Button.
            root.Q<Button>("Button").AsyncClicked(ButtonClicked);
        }

        public void Set(EventCreateContainer container)
        {
        }

        private async Task ButtonClicked()
        {
            try
            {
                var url = await urlProvider.GetAuthUrl(RidersPortalAuthUrl.EventCreate);
                // If the element left its panel while the URL was loading, nothing is opened.
                if (Root.panel == null)
                    return;
                UIUtils.OpenUrl(url);
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.EventCreate.ToPublic()));
            }
        }
    }
}
