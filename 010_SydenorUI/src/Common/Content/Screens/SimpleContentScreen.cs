using Sydenor.UI.Common.Content.Layouts;
using Sydenor.UI.ContentMenu;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Content.Screens
{
    /// <summary>
    /// Screen that displays a single content container.
    /// </summary>
    public class SimpleContentScreen : ContentScreen
    {
        RowContentView contentView;

        protected override void Initialize()
        {
            base.Initialize();
            CloseOnEscape = true;
            contentView = UIRect.Create<RowContentView>(transform, "contentView");
            
            //we need to update the navigation (either Default; or [UP,<BACK] [<BACK, DOWN] might change depending on contentView loaded...)
            contentView.NeedsNavigationUpdate = () =>
                                                {
                                                    NeedsNavigationUpdate = true;
                                                };

            SetContentView(contentView);
        }

        public override void OnEscape()
        {
            // Escape is handled only by the top screen, so a screen beneath does not close too.
            if (!IsOnTop)
                return;
            base.OnEscape();
        }
        
        protected override void ContentMenuSetup(ContentMenuView menu)
        {
            menu.AddBackButton();
            // Navigation must be rebuilt after the back button is added so the button can be
            // reached.
            UpdateNavigation();
        }
    }
}
