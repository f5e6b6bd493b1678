/*
 * Mobile variant of the reverse-trial screen that tightens the margins, shrinks the secondary
 * texts and the call-to-action button, and raises the title after the base layout.
 */
#nullable enable

using PeldaRia.UI;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Utils;

namespace Sydenor.UI.ReverseTrial
{
    public class ReverseTrialScreenMobile : ReverseTrialScreenBase
    {
        protected override float Margin => 30;
        protected override float PrimaryTopMargin => 0;
        
        protected override void Initialize()
        {
            base.Initialize();
            // Scales the font sizes set in the base Initialize down to 70%.
            secondaryTitleLabel.FontSize *= 0.7f;
            secondaryDescLabel.FontSize *= 0.7f;
            ButtonFactory.Design3.Style(ctaButton, ButtonStyles.Accent.Small);
            ctaButton.Width *= 0.8f;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            primaryTitleLabel.Top = 40;
        }
    }
}
