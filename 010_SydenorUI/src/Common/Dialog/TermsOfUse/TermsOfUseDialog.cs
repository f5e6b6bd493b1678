/*
 * Terms-of-use dialog that adds a "read the new terms" label and a link button between the message
 * and its decline and accept buttons. The three actions are public fields, read only when a
 * control is clicked, so they can be assigned after construction. It extends the base sizing by
 * one label row, centres the label and link as a pair, and wires the link above the buttons in
 * navigation.
 */
using System;
using System.Linq;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using UnityEngine;
using static Sydenor.UI.Common.Consts.Colors.Design3;

namespace Sydenor.UI.Common.Dialog.TermsOfUse
{
    public class TermsOfUseDialog : Design3Dialog
    {
        public Action AcceptAction;
        public Action DeclineAction;
        public Action VisitLinkAction;
        
        private UILabel termsOfUseRead;
        private SimpleButton termsOfUseLink;
        private SimpleButton declineButton;
        private SimpleButton acceptButton;

        protected override void Initialize()
        {
            base.Initialize();

            SetTitle(I18n.Get("TermsOfUseTitle"));
            SetMessage(I18n.Get("TermsOfUseDescription"));
            // The message label exists here because SetMessage just created it.
            messageLabel.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Justified;

            termsOfUseRead = LabelFactory.Design3.Create(transform, "termsOfUseRead", 
                LabelStyles.Text24Bold, Text.Muted, I18n.Get("TermsOfUseReadTheNew"));
            
            termsOfUseLink = ButtonFactory.Design3.Create(transform, "termsOfUseLink", 
                ButtonStyles.TextLinkButton, I18n.Get("TermsOfUseLinkTitle"), null, true,
                () => { VisitLinkAction?.Invoke(); });
            
            declineButton = AddButton(
                I18n.Get("TermsOfUseDecline"), 
                DialogActionStyle.Cancellation, 
                () => DeclineAction?.Invoke()
            );
            // Added with cancellation semantics but restyled to the tertiary look.
            ButtonFactory.Design3.Style(declineButton, ButtonStyles.Tertiary.XLarge);
            declineButton.name = "declineButton";
            
            // Added last, so the base navigation makes accept the default selection.
            acceptButton = AddButton(
                I18n.Get("TermsOfUseAccept"), 
                DialogActionStyle.Default, 
                () => AcceptAction?.Invoke()
            );
            acceptButton.name = "acceptButton";
        }

        /// <summary>
        /// Switches to the expired wording; the decline button becomes a logout button with the
        /// same DeclineAction.
        /// </summary>
        public void SetAsExpired()
        {
            SetMessage(I18n.Get("TermsOfUseExpiredDescription"));
            declineButton.Text = I18n.Get("TermsOfUseLogout");
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // Reserves the label row plus one VerticalSpacing gap above it.
            Height += termsOfUseRead.Height + VerticalSpacing;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            termsOfUseRead.Top = messageLabel.Bottom + VerticalSpacing;
            termsOfUseRead.Left = 0;
            
            termsOfUseLink.CenterY = termsOfUseRead.CenterY;
            termsOfUseLink.Left = termsOfUseRead.Right + 20;
            
            // Fix positions so that termsOfUse label and link are centered
            var coordOffset = (Width - termsOfUseLink.Right) / 2;
            termsOfUseRead.Left = termsOfUseRead.Left + coordOffset;
            termsOfUseLink.Left = termsOfUseLink.Left + coordOffset;
        }

        public override void UpdateNavigation(UINavigation navigation)
        {
            base.UpdateNavigation(navigation);

            // Every button moves up to the link, and the link moves down to the last button, which
            // is accept.
            var buttonNodes = Buttons.Select(x => navigation.Add(x.ButtonComponent)).ToList();
            var termsbutton = navigation.Add(termsOfUseLink.ButtonComponent);
            
            buttonNodes.ForEach(x => x.Up(termsbutton));
            termsbutton.Down(buttonNodes.Last());
            
            navigation.UpdateTopology();
        }
    }
}
