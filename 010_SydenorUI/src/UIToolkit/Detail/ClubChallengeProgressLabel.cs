/*
 * Shows the completed and total counts as two labels, with the total prefixed by a slash. Outside
 * the preparation phase it marks its root with a "riding" class.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class ClubChallengeProgressLabel : UitkTemplateScript
    {
        private readonly Label completedLabel;
        private readonly Label totalLabel;

        public ClubChallengeProgressLabel(VisualElement root) : base(root)
        {
            completedLabel = root.AssertQ<Label>("LockedFinished");
            totalLabel = root.AssertQ<Label>("Total");
        }

        public void UpdateProgress(string completedText, string totalText, bool isPreparationPhase)
        {
            // The "riding" class is only ever added here, never removed. It stays on even if a
            // later call passes the preparation phase.
            if (!isPreparationPhase)
            {
                Root.AddToClassList("riding");
            }

            completedLabel.text = completedText;
            totalLabel.text = "/" + totalText;

            // Centers the label within its parent on every update.
            Root.style.alignSelf = Align.Center;
        }
    }
}
