/*
 * Dialog cloned from its own asset. Its explore button closes it and opens the club search screen,
 * while escape only closes it.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Search;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;
using Button = UnityEngine.UIElements.Button;
using Label = UnityEngine.UIElements.Label;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ClubChatPromoDialog : UitkDialog
    {
        public override VisualElement Root { get; }

        public override void OnEscape()
        {
            Close();
        }

        public ClubChatPromoDialog()
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<ClubChatPromoDialog>().Instantiate();
            
            Root.AssertQ<Button>("ExploreButton").Clicked(GoToClubSearch);
        }

        private void GoToClubSearch()
        {
            // Close runs before navigation, so the dialog's close action has already run when the
            // search screen is requested.
            Close();
            Screens.NavigateTo(new SearchScreenAddress(SearchScreenType.Club));
        }
    }
}
