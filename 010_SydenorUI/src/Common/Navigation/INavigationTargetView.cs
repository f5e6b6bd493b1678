/*
 * A view exposing the UIView that navigation should target.
 */
using PeldaRia.UI;

namespace Sydenor.UI.Common.Navigation
{
    public interface INavigationTargetView
    {
        public UIView NavigationTarget { get; }
    }
}
