/*
 * Builds the variant of the about screen that uses the desktop title view and shows the full
 * deactivate-account URL as plain text under a translated title label.
 * CreateDeactivateAccountLinkLabel creates the label only when the base screen has a
 * deactivate-account background. LayoutChildren then stacks the label and the button as one block
 * centred in that background.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Title;
using Sydenor.UI.Common.Consts;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;
using DialogUtils = Sydenor.UI.Common.UIUtils;

namespace Sydenor.UI.Menu
{
    public class AboutScreenAppleTv : AboutScreenBase
    {
        private UILabel deleteAccountTitleLabel;

        protected override TitleViewBase CreateTitleView()
        {
            return Create<TitleViewDesktop>(transform);
        }

        protected override void CreateDeactivateAccountLinkLabel()
        {
            // Without a background the label stays null, so LayoutChildren repeats this same check
            // before it touches the label.
            if (deactivateAccountBackground == null)
            {
                return;
            }

            // Title
            deleteAccountTitleLabel = LabelFactory.Create(deactivateAccountBackground.transform, 16, Fonts.WorkSansBold);
            deleteAccountTitleLabel.name = nameof(deleteAccountTitleLabel);
            deleteAccountTitleLabel.Color = Colors.White;
            deleteAccountTitleLabel.Text = I18n.Other.Get("aboutDeactivateAccountTvOSLabel");
            deleteAccountTitleLabel.TrimSize();

            // Link text
            deactivateAccountButton.FontSize = 16;
            // The button shows the complete absolute URL instead of a short link text, so the
            // address can be read off the screen.
            deactivateAccountButton.Text = controller.DeactivateAccountPublicUrl.AbsoluteUri;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (deactivateAccountBackground == null)
            {
                return;
            }

            deleteAccountTitleLabel.CenterX = deactivateAccountBackground.Width / 2;
            // This centres the label and the button as one block with a 5-unit gap. For example,
            // with a background 100 high, a label 20 high and a button 30 high: Top = (100 - 20 -
            // 30 - 5) / 2 = 22.5, and the button starts at 42.5 + 5 = 47.5.
            deleteAccountTitleLabel.Top = (deactivateAccountBackground.Height - deleteAccountTitleLabel.Height - deactivateAccountButton.Height - 5f) / 2;
            deactivateAccountButton.Top = deleteAccountTitleLabel.Bottom + 5;
        }
    }
}
