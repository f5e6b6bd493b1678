/*
 * Shows one club in search results. Set fills in the name in upper case, a country flag or a
 * multinational marker, the member count out of a fixed cap of 30, focus and average riding stats,
 * and the logo, and makes a click open that club's detail screen. The member count is stored so
 * SetRecruiting can later toggle the recruiting tag without the full model.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social.Club.Model;
using Sydenor.Backend.Social.Content;
using Sydenor.Backend.Social.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Social;
using System;
using System.Linq;
using MPCommon.Messages;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class ClubSearchTile : Tile
    {
        /// <summary>
        /// Cap used both in the members text and to hide the recruiting tag once a club is full.
        /// </summary>
        private const int MaxMembersCount = 30;

        public string ClubId { get; private set; }
        
        private readonly RemoteImage iconBackground;
        private readonly RemoteImage icon;
        private readonly Label name;
        private readonly FlagImage countryFlag;
        private readonly VisualElement multinationalTag;
        private readonly Label members;
        private readonly Label focus;
        private readonly Label avgRidingTime;
        private readonly Label avgWKg;
        private readonly VisualElement recruitingTag;

        /// <summary>
        /// Copied from the model in Set; it stays 0 until Set runs, so before then SetRecruiting
        /// depends only on isRecruiting.
        /// </summary>
        private int membersCount;

        public ClubSearchTile(TileSizeType sizeType, ClubTileViewModel data = null) : this(UitkTileAssets.GetClubSearchTile().CloneTree(), data)
        {
        }
        
        /// <summary>
        /// Every element is required through AssertQ; Set runs only when data is given.
        /// </summary>
        public ClubSearchTile(VisualElement root, ClubTileViewModel data = null) : base(root: root)
        {
            name = root.AssertQ<Label>("ClubName");
            countryFlag = root.AssertQ<FlagImage>("FlagImage");
            multinationalTag = root.AssertQ<VisualElement>("Multinational");
            members = root.AssertQ<Label>("Members");
            focus = root.AssertQ<Label>("Focus");
            avgRidingTime = root.AssertQ<Label>("AvgRidingTime");
            avgWKg = root.AssertQ<Label>("AvgWKg");
            iconBackground = root.AssertQ<RemoteImage>("IconBackground");
            icon = root.AssertQ<RemoteImage>("Icon");
            recruitingTag = root.AssertQ<VisualElement>("RecruitingTag");
            
            if (data != null)
            {
                Set(data);
            }
        }
        
        private void Set(ClubTileViewModel data)
        {
            Analytics = data.Analytics;
            ClubId = data.Id;
            membersCount = data.MembersCount;
            
            name.text = data.Name.ToUpper();
            // Compares the model's country with each known two-letter code, ignoring case, so "de"
            // and "DE" both match; no match yields null.
            CountryIso3166 result = CountryIso3166.Countries.FirstOrDefault(country => string.Equals(country.TwoLetterCode, data.Country, StringComparison.OrdinalIgnoreCase));
            
            multinationalTag.SetDisplay(data.Multinational);
            // The flag is hidden when no country matched or the club is multinational; in the
            // second case only the multinational tag shows.
            if (result == null || data.Multinational)
            {
                countryFlag.SetDisplay(false);
            }
            else
            {
                countryFlag.SetDisplay(true);
                countryFlag.CountryCode = result.TwoLetterCode;
            }
            
            members.text = $"{data.MembersCount}/{MaxMembersCount}";
            focus.text = SocialUtils.GetGroupFocusText(data.Focus);
            avgRidingTime.text = SocialUtils.GetGroupAvgRidingTimeText(data.AvgRidingTime);
            avgWKg.text = SocialUtils.GetGroupAvgWattsPerKgText(data.AvgWattsPerKg);

            icon.Url = data.LogoUrl;
            // The same logo URL feeds both the icon and its background.
            iconBackground.Url = data.LogoUrl;
            
            ClickAction = () =>
            {
                Screens.Push(new ClubDetailScreenAddress(data.Id));
            };
            
            Root.DeactivateChildrenPicking();
            
            SetRecruiting(data.IsRecruiting);
        }

        /// <summary>
        /// Example: a recruiting club with 30 members hides the tag, while one with 29 shows it.
        /// </summary>
        public void SetRecruiting(bool isRecruiting)
        {
            recruitingTag.SetDisplay(isRecruiting && membersCount < MaxMembersCount);
        }

        /// <summary>
        /// Gives the root a bottom margin of 12 and no shrinking for grid layout, and makes the
        /// root itself pickable by pointer position and focusable.
        /// </summary>
        public override void SetGridMargins()
        {
            Root.style.marginBottom = 12f;
            Root.style.flexShrink = 0f;
            Root.pickingMode = PickingMode.Position;
            Root.focusable = true;
        }
    }
}
