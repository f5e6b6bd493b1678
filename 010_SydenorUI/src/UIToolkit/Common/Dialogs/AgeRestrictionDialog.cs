/*
 * Shows a dialog whose single button closes it and then sends the user to the dashboard's home
 * tab. Pressing Escape runs the same handler. The layout is cloned from the dialog asset
 * registered for this type, and the go-back button is the default navigation target.
 */
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine.UIElements;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Network.SignalR;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class AgeRestrictionDialog : UitkDialog
    {
        public override VisualElement Root { get; }

        private readonly Button goBackButton;

        public AgeRestrictionDialog()
        {
            Root = UitkScreensManager.Instance.GetDialogAsset<AgeRestrictionDialog>().CloneTree();
            goBackButton = Root.AssertQ<Button>("GoBackButton");

            goBackButton.Clicked(OnGoBackButtonClicked);
        }

        #region Protected methods

        protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = goBackButton;
        }

        #endregion

        #region Interface implementations

        public override void OnEscape()
        {
            OnGoBackButtonClicked();
        }

        #endregion

        /// <summary>
        /// Shared by the button and Escape, so both ways out end on the home tab.
        /// </summary>
        private void OnGoBackButtonClicked()
        {
            Close();
            Screens.NavigateTo(new DashboardScreenAddress(DashboardScreenTab.HomeTab));
        }
    }
}
