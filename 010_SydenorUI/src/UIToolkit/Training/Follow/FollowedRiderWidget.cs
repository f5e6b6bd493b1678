/*
 * Shows a followed rider's country flag and username, and hides the whole widget when no rider is
 * given. The flag and the name are each hidden on their own when their value is null or empty, so
 * a rider with only a username shows just the name.
 */
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Follow
{
    public class FollowedRiderWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private readonly Label nameLabel;
        private readonly FlagImage flagImage;

        public FollowedRiderWidget(VisualElement root) : base(root)
        {
            nameLabel = root.AssertQ<Label>("Name");
            flagImage = root.AssertQ<FlagImage>("FlagImage");
        }

        public void SetRider(SydenorRider riderToSet)
        {
            // A null rider only hides the widget, so the label and flag keep whatever they showed
            // last.
            if (riderToSet == null)
            {
                SetDisplay(false);
                return;
            }

            flagImage.CountryCode = riderToSet.CountryCode;
            flagImage.SetDisplay(!string.IsNullOrEmpty(riderToSet.CountryCode));

            var userName = riderToSet.Username;
            nameLabel.SetDisplay(!string.IsNullOrEmpty(userName));
            nameLabel.text = userName;

            SetDisplay(true);
        }
    }
}
