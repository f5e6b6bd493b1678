/*
 * Shows an overlay with a long-term challenge stage's title, its description and, when one is
 * given, its reward image and title. Close is reached through the close button or escape. While
 * enabled, the screen listens to the input controller's Up and Down events and moves its scroll
 * view by a fixed step. Set reads through root, so it needs LoadViews to have run first.
 */
using System;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.Backend.LongTermChallenge.Model;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.LongTermChallenge;

public class LongTermChallengeExplanationScreen : UitkScreen, IScaling<DashboardScaling>
{
    /// <summary>
    /// Pixels added to or taken from the vertical scroll offset on each Up or Down input.
    /// </summary>
    private const float NavigationScrollStep = 360;

    private ScrollView scrollView = null!;
    private Button closeButton = null!;

    public override string AnalyticName => "long-term-challenge/explanation-screen";

    protected override bool ApplySafeRightOffset => true;

    protected override void Awake()
    {
        base.Awake();
        IsOverlayScreen = true;
    }

    public override void OnEscape()
    {
        Close();
    }

    protected override void LoadViews()
    {
        base.LoadViews();
        
        closeButton = root.AssertQ<Button>("CloseButton");
        closeButton.Clicked(Close);
        
        scrollView = root.AssertQ<ScrollView>("ScrollView");
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        // Subscribed here and removed in OnDisable so the two stay paired; without the removal,
        // each re-enable would add another handler and one key press would scroll by several
        // steps.
        var inputController = InputController.Instance;
        inputController.Down += ScrollDown;
        inputController.Up += ScrollUp;
    }

    protected void OnDisable()
    {
        var inputController = InputController.Instance;
        inputController.Down -= ScrollDown;
        inputController.Up -= ScrollUp;
    }
    
    private void ScrollDown()
    {
        scrollView.scrollOffset = new Vector2(
            scrollView.scrollOffset.x,
            scrollView.scrollOffset.y + NavigationScrollStep);
    }
 
    private void ScrollUp()
    {
        scrollView.scrollOffset = new Vector2(
            scrollView.scrollOffset.x,
            scrollView.scrollOffset.y - NavigationScrollStep);
    }

    /// <summary>
    /// When reward is null, the reward image and reward title are left as they are, so they show
    /// the template's content or values from an earlier call.
    /// </summary>
    public void Set(
        string title,
        string description,
        LongTermChallengeStageRewardAvatarPartData? reward)
    {
        root.AssertQ<Label>("Title").text = title.ToUpper();
        root.AssertQ<Label>("Description").text = description;
        
        if (reward != null)
        {
            root.AssertQ<RemoteImage>("RewardImage").Url = reward.ImageUrl;
            root.AssertQ<Label>("RewardTitle").text = reward.Title;
        }
    }
    
    protected override void SetUpNavigation(INavigationSetup navigation)
    {
        base.SetUpNavigation(navigation);
        
        // closeButton is assigned in LoadViews, so navigation setup relies on that having run.
        navigation.Default = closeButton;
    }
}
