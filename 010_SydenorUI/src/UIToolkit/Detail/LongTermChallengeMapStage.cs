/*
 * Builds one clickable stage badge for a long-term challenge map from a cloned template. The
 * constructor finds the child elements and marks the root with the "locked" class when the stage
 * is not unlocked. It shows the completed badge or the normal badge, and wires a background click
 * that hands the stage id to the caller. The unlock label starts hidden until SetUnlockText gives
 * it text. Selected reads and writes the "selected" class directly, so the flag and the styling
 * cannot disagree.
 */
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class LongTermChallengeMapStage : UitkTemplateScript
    {
        public LongTermChallengeStageData Data { get; }
        
        /// <summary>
        /// This becomes true only after SetUnlockText has supplied non-empty text, because the
        /// constructor starts the label empty.
        /// </summary>
        public bool HasUnlockText => !openInfo.text.IsNullOrEmpty();

        public bool Selected
        {
            get => Root.ClassListContains("selected");
            set => Root.EnableInClassList("selected", value);
        }

        private readonly VisualElement background;
        private readonly RemoteImage image;
        private readonly Label openInfo;

        public LongTermChallengeMapStage(VisualTreeAsset asset, LongTermChallengeStageData data, bool completed, System.Action<string> onClick) : base(asset.CloneTree().AssertQ("MapStage"))
        {
            Data = data;

            Root.userData = data.Id;
            Root.name = $"MapStage-{data.Id}";
            Root.EnableInClassList("locked", !data.IsUnlocked);

            background = Root.AssertQ("BadgeBackground");
            image = Root.AssertQ<RemoteImage>("BadgeImage");
            openInfo = Root.AssertQ<Label>("OpenInfoLabel");

            background.Clicked(() => onClick?.Invoke(data.Id), $"stage/{data.Id}");
            image.Url = completed ? data.CompletedBadgeUrl : data.BadgeUrl;

            // Passing null hides the label, so a stage shows no unlock text unless SetUnlockText
            // is called later.
            openInfo.SetTextOrHide(null);
        }

        public void SetUnlockText(string text)
        {
            openInfo.SetTextOrHide(text);
        }
    }
}
