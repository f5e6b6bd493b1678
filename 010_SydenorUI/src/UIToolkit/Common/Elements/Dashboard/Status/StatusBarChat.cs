using Sydenor.Backend.User.Util;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Clubs;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
/// <summary>
/// Has no compact copy, so the status bar never swaps it.
/// </summary>
public class StatusBarChat : UitkTemplateScript, IStatusBarItem
{
    private readonly Label label;
    private readonly LottieImage animation;
    private readonly Backend.User.IUserProfileManager userProfileManager;
    private Backend.Social.Club.Model.ClubData clubData;

    public VisualElement NavigableElement { get; }

    public StatusBarChat(VisualElement root)
        : base(root)
    {
        label = root.AssertQ<Label>("Label");
        animation = root.AssertQ<LottieImage>("Animation");
        userProfileManager = Caliburn.Micro.IoC.Get<Backend.User.IUserProfileManager>();
        
        NavigableElement = root.AssertQ("ChatBackground");
        // The animation plays on both keyboard focus and mouse hover.
        NavigableElement.RegisterCallback<FocusEvent>(_ => Animate());
        NavigableElement.RegisterCallback<PointerEnterEvent>(_ => Animate());
        NavigableElement.Clicked(OpenChat, "statusbar/chat");
    }

    public void Set(Backend.Dashboard.StatusBarContext dataContext)
    {
        // Kept for OpenChat. Null means the user has no club.
        clubData = dataContext.ClubData;
        
        var count = dataContext.ChatUnreadMessages;
        // Counts above 99 are capped as "99+". Zero or less hides the label.
        label.text = count > 99 ? "99+" : count.ToString();
        
        label.SetDisplay(count > 0);
    }
    
    private void OpenChat()
    {
	    // The age check comes first, so a minor gets the restriction dialog even when in a club.
	    if (userProfileManager.GetUser().IsMinor())
	    {
		    Screens.ShowUitkDialog(new AgeRestrictionDialog(), true);
		    return;
	    }

	    // Without a club, a promo dialog opens instead of the chat.
	    if (clubData == null)
	    {
		    Screens.ShowUitkDialog(new ClubChatPromoDialog(), true);
		    return;
	    }

	    var clubChatScreen = Screens.Create<ClubChatScreen>();
	    clubChatScreen.SetClub(clubData);
	    Screens.Push(clubChatScreen);
    }

    private void Animate()
    {
        animation.Play();
    }
}
}
