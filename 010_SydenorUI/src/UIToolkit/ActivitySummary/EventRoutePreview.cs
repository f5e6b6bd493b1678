/*
 * Binds a route's name and thumbnail to a template's RouteName label and RouteImage remote image.
 * The elements are looked up once in the constructor, and Set only assigns their text and URL, so
 * the route passed to Set must not be null.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class EventRoutePreview : UitkTemplateScript
    {
        private readonly Label routeNameLabel;
        private readonly RemoteImage routeImage;
    
        public EventRoutePreview(VisualElement root) : base(root)
        {
            routeNameLabel = root.AssertQ<Label>("RouteName");
            routeImage = root.AssertQ<RemoteImage>("RouteImage");
        }
    
        public void Set(RouteOverview route)
        {
            routeNameLabel.text = route.Name;
            routeImage.Url = route.Thumbnail;
        }
    }
}
