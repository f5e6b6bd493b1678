/*
 * A transparent overlay screen with dashboard scaling, clearing the dark tint its overlay base
 * applies.
 */
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Screens;

namespace Sydenor.UI.Common.ScreenSystem
{
    public class EmptyScreen : OverlayScreen, IScaling<DashboardScaling>
    {
        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Colors.Clear;
        }
    }
}
