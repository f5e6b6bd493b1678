/*
 * Fills one group-member row template from a GroupMemberData record: its image, name and status
 * elements are looked up by name under the given root, then their contents are set.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Social;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Logging;
using PeldaRia.UI;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Social
{
    public class GroupMembersListItem : UitkTemplateScript
    {
        private readonly RemoteImage profileImage;
        private readonly Label userNameLabel;
        private readonly Label statusLabel;

        /// <summary>
        /// The AssertQ lookups run before the null check, so the row always binds its elements. A
        /// null data leaves them unfilled.
        /// </summary>
        public GroupMembersListItem(VisualElement root, GroupMemberData data) : base(root)
        {
            profileImage = root.AssertQ<RemoteImage>("ProfileImage");
            userNameLabel = root.AssertQ<Label>("UserName");
            statusLabel = root.AssertQ<Label>("Status");

            if (data != null)
            {
                SetData(data);
            }
        }   

        private void SetData(GroupMemberData data)
        {
            profileImage.Url = data.ProfileImageUrl;
            userNameLabel.text = data.UserName;
            
            // The status label is hidden when ShowStatus is false, and its text is then not
            // updated.
            statusLabel.SetDisplay(data.ShowStatus);
            if (data.ShowStatus)
            {
                statusLabel.text = data.Status.GetOnlineStateText();
            }
        }

    }
}
