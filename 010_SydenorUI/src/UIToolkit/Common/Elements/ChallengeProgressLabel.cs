/*
 * Fills a template's "Completed" and "Total" labels with the given texts, shows or hides its
 * "Icon" child, and centers the root on its parent's cross axis with an optional right margin.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements
{
    public class ChallengeProgressLabel : UitkTemplateScript
    {
        public ChallengeProgressLabel( VisualElement root, string completedText, string totalText, bool showIcon, float marginRight = 0 ) : base( root )
        {
            var icon = root.AssertQ( "Icon" );
            var completedLabel = root.AssertQ<Label>( "Completed" );
            var totalLabel = root.AssertQ<Label>( "Total" );

            icon.SetDisplay( showIcon );
            completedLabel.text = completedText;
            totalLabel.text = totalText;
            root.style.alignSelf = Align.Center;
            root.style.marginRight = marginRight;
        }
    }
}
