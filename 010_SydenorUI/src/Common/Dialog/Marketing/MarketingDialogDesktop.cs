/*
 * Desktop layout that centres the image at the top, scales it to the content width at a 4:3 ratio,
 * and pushes the title and message below it.
 */
using PeldaRia.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public class MarketingDialogDesktop : MarketingDialogBase 
    {
        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // The image is turned off when the height without it is within 100 of 848. For
            // example, 760 leaves 88, so the image is dropped. It stays inactive until SetImage
            // activates it again.
            if (848f - Height <= 100f && imageView != null)
            {
                imageView.Active = false;
            }
            
            if (!HasImage)
            {
                return;
            }
            
            float width = Width - Insets.leftRight;
            // For example, a content width of 900 passes 900 and 675 as the size to trim to.
            imageView.TrimSize(width, width * 3f / 4f, true);
            Height += imageView.Height + VerticalSpacing;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            if (HasImage)
            {
                imageView.CenterX = Width / 2;
                imageView.Top = Insets.top;
                if (titleLabel != null)
                {
                    titleLabel.Top = imageView.Bottom + VerticalSpacing;
                }
                if (messageLabel != null)
                {
                    // With no title, the message follows the image with VerticalSpacing; otherwise
                    // it follows the title with TitleSubtitleSpacing.
                    messageLabel.Top = titleLabel == null ?
                        imageView.Bottom + VerticalSpacing : titleLabel.Bottom + TitleSubtitleSpacing;
                }
            }
        }
    }
}
