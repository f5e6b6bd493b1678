/*
 * Shows one friend: avatar, upper-cased name, online-state text, career level badge and club logo,
 * plus an activity line while the friend is in an event, a workout or training. The constructor
 * resolves the CareerManager from the Caliburn.Micro IoC container, which turns the friend's
 * career level into a badge model. It also starts the background without the online class. Set
 * derives one interactive flag from the online state. That flag drives both the online styling and
 * whether the activity section is touched. A click opens that friend's detail screen by uid.
 */
using Sydenor.Backend.Career;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Friend;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Career.Levels;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Tiles
{
    public class FriendTile : Tile
    {
        private readonly CareerManager careerManager;
        private readonly RemoteImage avatarImage;
        private readonly LevelBadge levelBadge;
        private readonly Label username;
        private readonly Label statusText;
        private readonly VisualElement activityInfo;
        private readonly RemoteImage activityImage;
        private readonly Label activityName;
        private readonly RemoteImage clubImage;

        public FriendTile(TileSizeType sizeType, FriendViewModel data = null) : this(UitkTileAssets.GetFriendTile(sizeType).CloneTree(), data)
        {
        }
        
        public FriendTile(VisualElement root, FriendViewModel data = null) : base(root)
        {
            careerManager = Caliburn.Micro.IoC.Get<CareerManager>();
            
            avatarImage = Root.AssertQ<RemoteImage>("AvatarImage");
            // The level badge is found by its type alone, without a name.
            levelBadge = Root.AssertQ<LevelBadge>();
            username = Root.AssertQ<Label>("Username");
            statusText = Root.AssertQ<Label>("StatusText");
            activityInfo = Root.AssertQ("ActivityInfo");
            activityImage = activityInfo.AssertQ<RemoteImage>("ActivityImage");
            activityName = activityInfo.AssertQ<Label>("ActivityName");
            clubImage = Root.AssertQ<RemoteImage>("ClubImage");

            // The tile starts in the not-online style; Set adds the class back for interactive
            // states.
            background.RemoveFromClassList("online");
            Root.DeactivateChildrenPicking();
            
            if (data != null)
            {
                Set(data);
            }
        }
        
        public void Set(FriendViewModel data)
        {
            Analytics = data.Analytics;

            var friendData = data.Data;
            
            // Online, in an event, in a workout and in training count as interactive; any other
            // state shows the tile as not online and skips the activity section.
            bool interactive = friendData.OnlineState.State is UserOnlineState.Online or UserOnlineState.InEvent or UserOnlineState.InWorkout or UserOnlineState.InTraining;

            background.EnableInClassList("online", interactive);

            avatarImage.Url = friendData.AvatarUrl;
            
            // With no user name, the null-conditional leaves the label text null instead of
            // throwing.
            username.text = friendData.UserName?.ToUpper();
            
            statusText.text = friendData.OnlineState.GetOnlineStateText();
            
            levelBadge.SetLevel(friendData.CareerLevel.GetLevelModel(careerManager));
            
            ClickAction = () =>
            {
                Screens.Push(new FriendDetailScreenAddress(friendData.FirebaseUid));
            };
            
            // The club logo shows only when its URL is non-empty. A missing club or an empty URL
            // clears the image and hides it.
            bool hasClub = !string.IsNullOrEmpty(friendData.Club?.LogoUrl);
            clubImage.Url = hasClub ? friendData.Club.LogoUrl : null;
            clubImage.SetDisplay(hasClub);

            // online activity
            if (!interactive)
            {
                // Non-interactive friends return here, leaving the activity section's classes as
                // they were.
                return;
            }

            if (friendData.OnlineState.State == UserOnlineState.Online)
            {
                // Plain Online has no entity to show, so the activity section gets the none class.
                activityInfo.AddToClassList("none");
                return;
            }

            // shows activity info
            if (friendData.OnlineState.State == UserOnlineState.InWorkout)
            {
                activityInfo.RemoveFromClassList("none");

                // A workout shows a translated label in place of the entity title, together with
                // the entity image.
                activityName.text = I18n.Get("FriendInWorkout");
                activityImage.Url = friendData.OnlineState.EntityImageUrl;
                return;
            }
            
            // Event and training fall through here and show the entity title and image.
            activityInfo.RemoveFromClassList("none");

            activityName.text = friendData.OnlineState.EntityTitle;
            activityImage.Url = friendData.OnlineState.EntityImageUrl;
        }
    }
}
