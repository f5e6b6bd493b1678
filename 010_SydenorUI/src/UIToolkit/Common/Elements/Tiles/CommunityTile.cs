/*
 * Builds a clickable community tile from a view model. It uses a single template with no size
 * variants, or a given root. The tile shows the upper-cased name, a translated member count, a
 * logo and a separate cover image. Labels become tags, and the tags container is shown only when
 * there is at least one label. A click pushes the community's detail screen.
 */
using System.Linq;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social.Community.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Consts;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class CommunityTile : Tile
    {
        private readonly Label                     name;
        private readonly Label                     membersCount;
        private readonly RemoteImage               backgroundImage;
        private readonly RemoteImage               logo;

        /// <summary>
        /// Communities have one template, so no size type is taken.
        /// </summary>
        public CommunityTile(CommunityTileViewModel data = null) : this(UitkTileAssets.GetCommunityTile().CloneTree(), data)
        {
        }

        public CommunityTile(VisualElement root, CommunityTileViewModel data = null) : base(root)
        {
            name                        = Root.AssertQ<Label>("Name");
            membersCount                = Root.AssertQ<Label>("MembersCount");
            // Unlike the club tile, the background image loads the cover image rather than the
            // logo.
            backgroundImage             = Root.AssertQ<RemoteImage>("BackgroundImage");
            logo                        = Root.AssertQ<RemoteImage>("Logo");
            
            if (data != null)
            {
                Set(data);
            }
        }
        
        private void Set(CommunityTileViewModel data)
        {
            Analytics                  = data.Analytics;
            name.text                  = data.Name.ToUpper();
            membersCount.text          = I18n.Get("SocialMemberCount",data.MembersCount);
            logo.Url                   = data.LogoUrl;
            backgroundImage.Url        = data.CoverImageUrl;
            // The lambda captures the community id for the detail screen.
            ClickAction = () => Screens.Push(new CommunityDetailScreenAddress(data.Id));
            AddTags(data);
            Root.DeactivateChildrenPicking();
        }

        private void AddTags(CommunityTileViewModel data)
        {
            // With no labels this returns before touching the tags container, so its display is
            // left as the template set it.
            if (data.Labels == null || data.Labels.Length == 0)
            {
                return;
            }
            // At least one label exists here, so the tags container is made visible even if none
            // of the labels below match.
            tags.SetDisplay(true);
            // Labels are matched as whole strings and produce tags in this fixed order; others are
            // ignored.
            if (data.Labels.Contains("joined"))
            {
                var joinedTitle = I18n.Get("JoinedTag");
                AddTag(joinedTitle, Colors.Design3.NonContextual.Eucalyptus.Default, Colors.Design3.NonContextual.DarkInkBlue.Default,
                    "Images/Vector/icon-yes-bold", Colors.Design3.NonContextual.DarkInkBlue.Default);
            }
            if (data.Labels.Contains("pending"))
            {
                var awaitingApprovalTitle = I18n.Get("PendingTag");
                AddTag(awaitingApprovalTitle, Colors.Design3.NonContextual.JeansBlue.Default,
                    Colors.Design3.NonContextual.DarkInkBlue.Default, null, null);
            }
            if (data.Labels.Contains("rejected"))
            {
                var rejectedTitle = I18n.Get("RejectedTag");
                AddTag(rejectedTitle, Colors.Design3.NonContextual.CrimsonRed.Default,
                    Colors.Design3.Text.Default, null, null);
            }
            // Official adds two tags: one with only the translated text, and one with only the
            // icon on a yellow background.
            if (data.Labels.Contains("official"))
            {
                var officialTitle = I18n.Get("OfficialTag");
                AddTag(officialTitle, null, null, null, null);
                AddTag(null, Colors.Design3.NonContextual.JonquilYellow.Default, null, "Images/Vector/icon-sydenor", Colors.Design3.Background.Canvas );
            }
        }
    }
}
