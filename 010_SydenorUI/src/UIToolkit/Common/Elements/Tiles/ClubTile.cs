/*
 * Builds a clickable club tile from a view model. The constructors take either a size-specific
 * cloned template or a given root and look up four required children. If data is given, they fill
 * them through the private Set. Set shows the upper-cased name, a translated member count and the
 * logo twice. It turns string labels into colored tags. A click pushes the club's detail screen.
 */
using System.Linq;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Translation;
using Sydenor.UI.Challenge.Common;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ClubTile : Tile
    {
        private readonly Label                     name;
        private readonly Label                     membersCount;
        private readonly RemoteImage               iconBackground;
        private readonly RemoteImage               icon;

        public ClubTile(TileSizeType sizeType, ClubTileViewModel data = null) : this(
            UitkTileAssets.GetClubTile(sizeType).CloneTree(), data)
        {
        }
        /// <summary>
        /// All four children are required via AssertQ.
        /// </summary>
        public ClubTile(VisualElement root, ClubTileViewModel data = null) : base(root)
        {
            name            = Root.AssertQ<Label>("Name");
            membersCount    = Root.AssertQ<Label>("MembersCount");
            iconBackground  = Root.AssertQ<RemoteImage>("IconBackground");
            icon            = Root.AssertQ<RemoteImage>("Icon");
            if (data != null)
            {
                Set(data);
            }
        }
        /// <summary>
        /// Private, so a tile can only be filled once, through the constructor.
        /// </summary>
        private void Set(ClubTileViewModel data)
        {
            Analytics                  = data.Analytics;
            name.text                  = data.Name.ToUpper();
            // The member count is passed as a format argument to the translated text.
            membersCount.text          = I18n.Get("SocialMemberCount",data.MembersCount);
            icon.Url                   = data.LogoUrl;
            // The logo is used for both the icon and its background.
            iconBackground.Url         = data.LogoUrl;
            
            // Tags are added only when the base tile has a tags container.
            if (tags !=null)
            {
                AddTags(data.Labels);
            }

            // The lambda captures the club id, and each click pushes a fresh detail screen address
            // for it.
            ClickAction = () => Screens.Push(new ClubDetailScreenAddress(data.Id));
            Root.DeactivateChildrenPicking();
        }

        private void AddTags(string[] labels)
        {
            // A null or empty label array adds no tags.
            if (labels == null || labels.Length == 0)
            {
                return;
            }
            // Contains on the array matches whole strings, so "pending" does not match
            // "pending-request". Each known label adds one tag in this fixed order, and unknown
            // labels are ignored.
            if (labels.Contains("joined"))
            {
                var joinedTitle = I18n.Get("JoinedTag");
                AddTag(joinedTitle, Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, "Images/Vector/icon-yes-bold", Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
            if (labels.Contains("pending"))
            {
                var awaitingApprovalTitle = I18n.Get("PendingTag");
                AddTag(awaitingApprovalTitle, Colors.Design3.NonContextual.JeansBlue.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, null, null);
            }
            if (labels.Contains("rejected"))
            {
                var rejectedTitle = I18n.Get("RejectedTag");
                AddTag(rejectedTitle, Colors.Design3.NonContextual.CrimsonRed.Default, Colors.Design3.Text.Default, null, null);
            }
            if (labels.Contains("invitation"))
            {
                var challengeInvitationTitle = I18n.Get("SocialInvitationTag");
                AddTag(challengeInvitationTitle, Colors.Design3.NonContextual.ElectricIndigo.Default, Colors.Design3.Text.Default, null, null);
            }
            // "pending-request" is a separate label from "pending" and gets its own yellow tag.
            if (labels.Contains("pending-request"))
            {
                var challengeInvitationTitle = I18n.Get("PendingRequestTag");
                AddTag(challengeInvitationTitle, Colors.Design3.NonContextual.JonquilYellow.Default, Colors.Design3.NonContextual.DarkInkBlue.Default, null, null);
            }
        }
    }
}
