/*
 * Hosts the terms-of-use dialog on a transparent overlay that clicks outside cannot close.
 * ShowTosDialog builds a fresh dialog wired to the controller's accept, decline and link actions,
 * marked as expired when asked. HideTosDialog removes it, so the controller can swap it for
 * another dialog and show it again later.
 */
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.Common.ScreenSystem;
using PeldaRia.UI;
using UnityEngine;


namespace Sydenor.UI.Common.Dialog.TermsOfUse
{
    public class TermsOfUseScreen : OverlayScreenWithNavigation, IScaling<DashboardScaling>
    {
        TermsOfUseScreenController controller;
        TermsOfUseDialog tosDialog;

        protected override void Awake()
        {
            base.Awake();
            controller = AddComponent<TermsOfUseScreenController>();
        }


        public void ShowTosDialog(bool isExpired)
        {
            tosDialog = UIRect.Create<TermsOfUseDialog>();
            // The dialog's callbacks go straight to the controller added in Awake.
            tosDialog.AcceptAction = controller.AcceptAction;
            tosDialog.DeclineAction = controller.DeclineAction;
            tosDialog.VisitLinkAction = controller.VisitLinkAction;
            if (isExpired)
            {
                tosDialog.SetAsExpired();
            }
            ShowDialog(tosDialog);
        }

        public void HideTosDialog()
        {
            tosDialog.HideDialog();
            // Clearing the reference means HideTosDialog must follow a ShowTosDialog call, since
            // it would otherwise dereference null.
            tosDialog = null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            BackgroundColor = Color.clear;
            // Keeps the user from dismissing the terms by clicking outside them.
            CloseOnClick = false;
        }

        protected override void InnerNavigation(UINavigation navigation)
        {
        }
    }
}
