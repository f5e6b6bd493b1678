/*
 * Fills a mute or unmute confirmation dialog found under a given root: the constructor looks up
 * the two header labels and the two buttons inside their containers, and SetData writes translated
 * title and body text chosen by the user's current mute state, then attaches the confirm and
 * cancel callbacks.
 */
using UnityEngine.UIElements;
using Sydenor.Backend.Translation;
using System;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Training.RideChat
{
    public class RideChatMuteUserDialog : UitkTemplateScript
    {
        readonly Label dialogTitleLabel;
        readonly Label dialogTextLabel;
        
        readonly Button confirmMuteButton;
        readonly Button cancelMuteButton;

        public RideChatMuteUserDialog(VisualElement root) : base(root)
        {
            var headerContainer = root.AssertQ<VisualElement>("UserDialogHeaderContainer");
            dialogTitleLabel = headerContainer.AssertQ<Label>("UserDialogTitle");
            dialogTextLabel = headerContainer.AssertQ<Label>("UserDialogDescription");

            var buttonsContainer = root.AssertQ<VisualElement>("UserDialogButtonsContainer");
            confirmMuteButton = buttonsContainer.AssertQ<Button>("ConfirmMuteButton");
            cancelMuteButton = buttonsContainer.AssertQ<Button>("CancelMuteButton");
        }

        /// <summary>
        /// When isMuted is true the user is already muted, so the dialog offers to unmute.
        /// </summary>
        public void SetData(string userName, bool isMuted, Action confirmAction, Action cancelAction)
        {
            // Only the title takes the user name as a format argument; the body text is the same
            // for every user.
            dialogTitleLabel.text = isMuted
                ? I18n.Get("RideChatUnmuteDialogTitle", userName)
                : I18n.Get("RideChatMuteDialogTitle", userName);
        
            dialogTextLabel.text = isMuted
                ? I18n.Get("RideChatUnmuteDialogText")
                : I18n.Get("RideChatMuteDialogText");
        
            confirmMuteButton.Clicked(confirmAction);
            cancelMuteButton.Clicked(cancelAction);
        }
    }
}
