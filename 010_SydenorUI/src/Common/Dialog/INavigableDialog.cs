/*
 * A dialog whose navigation is updated against a passed UINavigation instance.
 */
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.Common.Dialog
{
    public interface INavigableDialog
    {
        void UpdateNavigation(UINavigation navigation);
    }
}
