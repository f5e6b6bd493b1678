/*
 * Sizes and arranges a marketing dialog for mobile. Without an image, the width fits the row of
 * visible buttons and the height stacks the title, message and buttons. With an image, the text is
 * held to a fixed column to the right of a 400 × 300 image. SetPreferredSize and LayoutChildren
 * apply the same text width and height limits.
 */
using System.Linq;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Marketing
{
	public class MarketingDialogMobile : MarketingDialogBase
	{
	    private const float MaxTitleHeight = 150;
	    private const float MaxMessageHeight = 150;
	    private const float TextWidth = 450;
	    
	    private static readonly Vector2 ImageSize = new Vector2(400, 300);
		
	    public override void SetPreferredSize()
	    {
			var visibleButtons = Buttons.Where(x => x.Active).ToList();
			visibleButtons.ForEach(x => x.SetPreferredSize());
		
		    // The row width is the visible buttons plus the spacing between them plus the insets.
		    // For example, buttons 200 and 150 wide with spacing 20 and insets of 40 give 220 +
		    // 170 − 20 + 40 = 410.
		    var buttonsRow = visibleButtons.Sum(x => x.Width + ButtonSpacing) - ButtonSpacing + Insets.leftRight;

		    Width = Mathf.Max(DefaultWidth, buttonsRow);

		    var textWidth = Width - Insets.leftRight;
		    var height = Insets.topBottom;
		    
		    if (titleLabel != null)
		    {
			 	// With an image, text wraps at the fixed 450 column, not at the dialog's inner
			 	// width.
			 	titleLabel.TrimSize(HasImage ? TextWidth : textWidth);
			 	titleLabel.Height = Mathf.Min(titleLabel.Height, MaxTitleHeight);
			 	height += titleLabel.Height;
		    }

		    if (messageLabel != null)
		    {
			 	messageLabel.TrimSize(HasImage ? TextWidth : textWidth);
			 	messageLabel.Height = Mathf.Min(messageLabel.Height, MaxMessageHeight);
			 	height += messageLabel.Height;
			 	// The title-to-message gap is added only when both labels exist.
			 	height += titleLabel != null ? TitleSubtitleSpacing : 0;
		    }
		    
		    var buttonsHeight = 0f;
		    if (visibleButtons.Count > 0)
		    {
			    buttonsHeight += visibleButtons.Max(x => x.Height);
			    // The gap above the buttons is added only when some text sits above them.
			    buttonsHeight += (titleLabel != null) || (messageLabel != null) ? VerticalSpacing : 0;
		    }
		    
		    height += buttonsHeight;

		    Height = height;
		    
		    if (HasImage)
		    {
			    imageView.TrimSize(ImageSize.x, ImageSize.y, true);
			    
			    // VerticalSpacing is also used as the horizontal gap between the image and the
			    // text column. The minimum width is 400 + gap + 450 + insets.
			    Width = Mathf.Max(Width, ImageSize.x + VerticalSpacing + TextWidth + Insets.leftRight);
				// The image and the buttons, separated by one spacing, set the minimum height when
				// they are taller than the text.
				Height = Mathf.Max(Height, Insets.topBottom + buttonsHeight + ImageSize.y + VerticalSpacing);
		    }
		}

	    protected override void LayoutChildren()
		{
			base.LayoutChildren();
			imageView.Top = Insets.top;
			imageView.Left = Insets.left;
			// The labels are moved into the column to the right of the image only when there is an
			// image; otherwise the base layout positions them. The title's top is left to the base
			// layout.
			if (HasImage)
			{
				if (titleLabel != null)
				{
					titleLabel.TrimSize(TextWidth);
					titleLabel.Height = Mathf.Min(titleLabel.Height, MaxTitleHeight);
					titleLabel.Left = imageView.Right + VerticalSpacing;
				}

				if (messageLabel != null)
				{
					messageLabel.TrimSize(TextWidth);
					messageLabel.Height = Mathf.Min(messageLabel.Height, MaxMessageHeight);
					// Without a title, the message starts at the top inset beside the image.
					messageLabel.Top = titleLabel == null ? Insets.top : titleLabel.Bottom + TitleSubtitleSpacing;
					messageLabel.Left = imageView.Right + VerticalSpacing;
				}
			}
		}
	}
}
