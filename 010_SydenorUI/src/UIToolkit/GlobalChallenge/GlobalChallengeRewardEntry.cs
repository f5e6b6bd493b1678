/*
 * Fills one cloned reward template: the title is upper-cased (a null title stays null), title and
 * description go through SetTextOrHide, and the same image URL feeds both the sharp and the
 * blurred image.
 */
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.GlobalChallenge
{
    public class GlobalChallengeRewardEntry : UitkTemplateScript
    {
        public GlobalChallengeRewardEntry(VisualElement root, string title, string description, string imageUrl) : base(root)
        {
            root.AssertQ<Label>("Title").SetTextOrHide(title?.ToUpper());
            root.AssertQ<Label>("Description").SetTextOrHide(description);
            root.AssertQ<RemoteImage>("Image").Url = imageUrl;
            root.AssertQ<RemoteImage>("ImageBlurred").Url = imageUrl;
        }
    }
}
