/*
 * Shows a group member on a tile root. The constructor looks up the child elements, gets the
 * career manager from IoC, removes the online highlight and turns off picking on children. It then
 * binds data when some is given. Set builds analytics and a click action from the same user id,
 * status flag and owner flag, both aimed at the member detail screen. It also toggles the level
 * badge, the online highlight, the status text and the owner tag.
 */
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Social;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Social;
using UnityEngine;
using UnityEngine.UIElements;
using Color = Sydenor.UI.Common.Consts.Colors;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles;

public class GroupMemberTile : Tile
{
    private readonly CareerManager careerManager;

    private readonly RemoteImage avatarImage;
    private readonly LevelBadge levelBadge;
    private readonly Label username;
    private readonly Label statusText;
    private readonly VisualElement status;

    #region Constructors -----------------------------------------------------------------------------------------------

    public GroupMemberTile(VisualElement root, GroupMemberData data) : base(root)
    {
        // code needs to be in constructor because methods like ToString use components
        careerManager = IoC.Get<CareerManager>();
        avatarImage = root.AssertQ<RemoteImage>("AvatarImage");
        // The level badge is found by its type rather than by name, so the template should hold
        // only one LevelBadge.
        levelBadge = root.AssertQ<LevelBadge>();
        username = root.AssertQ<Label>("Username");
        statusText = root.AssertQ<Label>("StatusText");
        status = root.AssertQ<VisualElement>("Status");

        // The tile starts without the online highlight. Set is what adds it, once it finds an
        // online status.
        background.RemoveFromClassList("online");

        // deactivate all children clicks to make the whole tile look clickable
        Root.DeactivateChildrenPicking(false);

        // When null is passed, the tile stays unbound until Set is called.
        if (data != null)
        {
            Set(data);
        }
    }

    #endregion


    public void Set(GroupMemberData data)
    {
        Analytics = new AddressableTileAnalyticsData(new GroupMemberDetailScreenAddress(data.UserId, data.ShowStatus, data.IsOwner));

        avatarImage.Url = data.ProfileImageUrl;
        username.text = data.UserName?.ToUpper();
        // With no career level the badge is hidden, and SetLevel then receives null.
        levelBadge.SetDisplay(data.CareerLevel != null);
        levelBadge.SetLevel(data.CareerLevel?.GetLevelModel(careerManager));

        status.SetDisplay(data.ShowStatus);
        if (data.ShowStatus)
        {
            // Four states count as online: Online, InTraining, InEvent and InWorkout. Any other
            // status removes the highlight.
            var online = data.Status is
                UserOnlineState.Online or
                UserOnlineState.InTraining or
                UserOnlineState.InEvent or
                UserOnlineState.InWorkout;
            background.EnableInClassList("online", online);

            statusText.text = data.Status.GetOnlineStateText();
        }

        if (data.IsOwner)
        {
            AddTag(text: I18n.Get("SocialOwner"), backgroundColor: Color.Design3.NonContextual.ElectricIndigo.Default);
        }

        ClickAction = () => Screens.Push(new GroupMemberDetailScreenAddress(data.UserId, data.ShowStatus, data.IsOwner));
    }

    /// <summary>
    /// Set always assigns ClickAction, so only a tile that was never bound drops the pointer cursor
    /// class here.
    /// </summary>
    public override void SetGridMargins()
    {
        base.SetGridMargins();
        if (ClickAction == null)
            Root.RemoveFromClassList("custom-cursor--pointer");
    }
}
