/*
 * Apple TV variant of the desktop career detail screen that supplies no more-info navigation node.
 */
using Sydenor.UI.Common.Navigation;
namespace Sydenor.UI.UserProfile.Career
{
    public class CareerDetailScreenAppleTv : CareerDetailScreenDesktop
    {
        protected override Node GetMoreInfoNode()
        {
            return null;
        }
    }
}
