/*
 * Fills one result row of a club challenge. It binds a title, a description, an optional unit and
 * an icon to template elements that the constructor looks up once.
 */
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Clubs {
    public class ClubChallengeResultItem : UitkTemplateScript {

        private readonly Label resultTitle;
        private readonly Image resultIcon;
        private readonly Label resultDescription;
        private readonly Label resultUnit;
        
        public ClubChallengeResultItem(VisualElement root) : base(root) {
            resultTitle = root.AssertQ<Label>("ResultTitle");
            resultIcon = root.AssertQ<Image>("ResultIcon");
            resultDescription = root.AssertQ<Label>("ResultDescription");
            resultUnit = root.AssertQ<Label>("ResultUnit");
        }

        public void SetData(string title, string description, VectorImage iconImage, string descriptionColorClass = null, string unit = null) {
            resultTitle.text = title;
            resultDescription.text = description;
            // Only adds the class. A null or empty value leaves existing classes alone, and a
            // class added by an earlier call stays on the element.
            if (!string.IsNullOrEmpty(descriptionColorClass)) {
                resultDescription.EnableInClassList(descriptionColorClass, true);
            }
            resultUnit.SetTextOrHide(unit);
            resultIcon.vectorImage = iconImage;
        }
    }
}
