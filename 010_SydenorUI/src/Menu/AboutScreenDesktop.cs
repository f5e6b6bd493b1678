/*
 * Desktop About screen that uses the desktop title view and wires the focus graph for keyboard or
 * controller input by hand. Optional buttons are linked in only when present, and every vertical
 * link falls through to the next available node, so focus never lands on a missing or inactive
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Title;
using PeldaRia.UI;

namespace Sydenor.UI.Menu
{
    public class AboutScreenDesktop : AboutScreenBase
    {
        protected override TitleViewBase CreateTitleView() => Create<TitleViewDesktop>(transform);

        protected override void SetupNavigation()
        {
            // With navigation disabled, the graph is left as it is.
            if (!navigation.enabled) return;

            navigation.Clear();

            Node closeButton = navigation.Add(title.CloseButton.ButtonComponent);
            Node moreInfoLinkLabelBtn = navigation.Add(moreInfoLinkLabel.GetComponent<UnityEngine.UI.Button>());
            Node thirdPartyLinkLabelBtn = navigation.Add(thirdPartyLinkLabel.GetComponent<UnityEngine.UI.Button>());
            Node mailValueLabelBtn = navigation.Add(mailValueLabel.GetComponent<UnityEngine.UI.Button>());
            Node getHelpButtonBtn = navigation.Add(getHelpButton.GetComponent<UnityEngine.UI.Button>());
            // The deactivate button may not exist, and then it gets no node.
            Node deactivateBtn = deactivateAccountButton != null ? navigation.Add(deactivateAccountButton.GetComponent<UnityEngine.UI.Button>()): null;

            Node updateBtn = null;

            if (controller.UpdateSupported)
            {
                // Only one of the check and update buttons is registered, whichever is active.
                updateBtn = checkForUpdateButton.Active ? navigation.Add(checkForUpdateButton.ButtonComponent) : navigation.Add(updateButton.ButtonComponent);
            }

            // The update node takes part in vertical moves only when it exists and is active in
            // the hierarchy.
            bool showQrBtns = updateBtn != null && updateBtn.Rect.ActiveInHierarchy;

            moreInfoLinkLabelBtn.Up(closeButton).Right(mailValueLabelBtn).Down(thirdPartyLinkLabelBtn);
            // Down from third-party goes to update if shown, else deactivate, else mail; e.g. with
            // no update but a deactivate button, it goes to deactivate.
            thirdPartyLinkLabelBtn.Up(moreInfoLinkLabelBtn).Right(mailValueLabelBtn).Down(showQrBtns? updateBtn :deactivateBtn ?? mailValueLabelBtn);
            updateBtn?.Up(thirdPartyLinkLabelBtn).Right(mailValueLabelBtn).Down(deactivateBtn ?? mailValueLabelBtn);
            deactivateBtn?.Up(showQrBtns? updateBtn : thirdPartyLinkLabelBtn).Down(mailValueLabelBtn).Right(closeButton);
            // Up from mail prefers deactivate, then update, then third-party, mirroring the
            // downward chain.
            mailValueLabelBtn.Up(deactivateBtn ?? (showQrBtns ? updateBtn : thirdPartyLinkLabelBtn)).Left(moreInfoLinkLabelBtn).Right(closeButton).Down(getHelpButtonBtn);
            getHelpButtonBtn.Up(mailValueLabelBtn).Left(moreInfoLinkLabelBtn).Right(closeButton).Down(closeButton);
            // Close and get-help link to each other vertically, so vertical movement wraps around
            // the screen.
            closeButton.Down(moreInfoLinkLabelBtn).Left(mailValueLabelBtn).Up(getHelpButtonBtn);

            navigation.Default = closeButton;
            navigation.UpdateTopology();
        }
    }
}
