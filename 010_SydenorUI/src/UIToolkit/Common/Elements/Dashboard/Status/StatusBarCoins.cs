using Sydenor.Backend.Route.Content;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
/// <summary>
/// Both a full and a compact copy exist. StatusBar moves them between the line and the pool.
/// </summary>
public class StatusBarCoins : StatusBarSwappableItem, IStatusBarItem
{
    private readonly Label coinsLabel;
    private readonly LottieImage coinAnimation;

    public VisualElement NavigableElement { get; }

    public StatusBarCoins(VisualElement root)
        : base(root)
    {
        coinsLabel = root.AssertQ<Label>("Label");
        // No name is given, so this takes the first LottieImage under the root.
        coinAnimation = root.AssertQ<LottieImage>();
        NavigableElement = root.AssertQ("CoinsBackground");
        NavigableElement.RegisterCallback<FocusEvent>(_ => Animate());
        NavigableElement.RegisterCallback<PointerEnterEvent>(_ => Animate());
        NavigableElement.Clicked(() =>
        {
            Screens.NavigateTo(new GarageScreenAddress(null, true));
        }, "statusbar/coins");
    }

    public void Set(Backend.Dashboard.StatusBarContext dataContext)
    {
        // "n0" adds group separators and no decimals in the current culture. In en-US, 1234567
        // shows as "1,234,567".
        coinsLabel.text = dataContext.CoinsBalance.ToString("n0");
    }

    /// <summary>
    /// Only focusability changes. StatusBar turns it off for whichever copy sits in the pool.
    /// </summary>
    public override void EnableNavigation(bool enable)
    {
        NavigableElement.focusable = enable;
    }
    
    private void Animate()
    {
        coinAnimation.Play();
    }
}
}
