/*
 * Marketing dialog announcing that a challenge stage has finished. It overlays a logo, a stage
 * badge, a stage-number label and a large accent "finished" label on the base dialog's banner
 * image. Initialize creates these views and Set fills them. SetPreferredSize and LayoutChildren
 * then place the banner above the base title and message.
 */
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend.Translation;
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.Events;
using Sydenor.UI.Common.Dialog.Marketing;

namespace Sydenor.UI.GlobalChallenge.Dialogs
{
    public class GlobalChallengeStageEndedDialog : MarketingDialogBase
    {
        private UICachedRawImageView logoImage;
        private UICachedImageView stageImage;
        private UILabel stageLabel;
        private UILabel finishedLabel;

        protected override void Initialize()
        {
            base.Initialize();

            logoImage = UIRect.Create<UICachedRawImageView>(transform, "logoImage");
            logoImage.Size = new Vector2(280, 130);

            stageImage = UIRect.Create<UICachedImageView>(transform, "stageImage");
            stageImage.Size = new Vector2(80, 80);

            stageLabel = LabelFactory.Design3.Create(
                transform,
                "finishedLabel",
                LabelStyles.Display48,
                Colors.Design3.Text.Default
            );
            stageLabel.TrimSize();

            finishedLabel = LabelFactory.Design3.Create(
                transform,
                "finishedLabel",
                LabelStyles.Display96,
                Colors.Design3.Text.Accent
            );
            finishedLabel.Text = I18n.Get("GlobalChallengeStagePopupFinishedLabel");
            finishedLabel.TrimSize();
        }

        public void Set(int stageIndex, string logoUrl, string badgeUrl)
        {
            stageImage.Url = badgeUrl;
            logoImage.Url = logoUrl;
            // stageIndex is zero-based, so index 0 is passed to the translated stage label as 1.
            // The label is re-trimmed because the length of its text has changed.
            stageLabel.Text = I18n.Get("GlobalChallengeNewStagePopupStageLabel", stageIndex + 1);
            stageLabel.TrimSize();
            NeedsLayoutChildren = true;
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();

            // The banner is scaled to 960 wide with its aspect kept, and its height plus
            // VerticalSpacing is added to the base size, since LayoutChildren puts the banner
            // above the title.
            imageView.SetWidthPreserveAspect(960);
            Height += imageView.Height + VerticalSpacing;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            imageView.CenterX = Width / 2f;
            imageView.Top = 0;

            titleLabel.Top = imageView.Bottom + VerticalSpacing;
            messageLabel.Top = titleLabel.Bottom + TitleSubtitleSpacing;

            logoImage.SetWidthPreserveAspect(280);
            // The logo sits 20 in from the banner's bottom-right corner.
            logoImage.Right = imageView.Right - 20;
            logoImage.Bottom = imageView.Bottom - 20;
            
            stageImage.Left = imageView.Left + 80;
            // The badge and the finished label share a left edge 80 in from the banner's left
            // side. The badge sits 177 below the banner's top, the stage label 8 to the badge's
            // right and vertically centred on it, and the finished label 16 below the badge.
            stageImage.Top = imageView.Top + 177;

            stageLabel.Left = stageImage.Right + 8;
            stageLabel.CenterY = stageImage.CenterY;

            finishedLabel.Left = imageView.Left + 80;
            finishedLabel.Top = stageImage.Bottom + 16;
        }
    }
}
