using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Elements.Career;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Elements.Dashboard.Status
{
/// <summary>
/// One of the widgets StatusBar can swap between a full and a compact copy.
/// </summary>
public class StatusBarCareer : StatusBarSwappableItem, IStatusBarItem
{
    private readonly LevelBadge levelBadge;
    private readonly VisualElement xpBox;
    private readonly Label remainingLabel;
    private readonly ProgressBar levelProgress;

    public VisualElement NavigableElement { get; }

    public StatusBarCareer(VisualElement root)
        : base(root)
    {
        levelBadge = root.AssertQ<LevelBadge>("LevelBadge");
        // XpBox is optional, unlike the other parts. Without it, only the level badge is updated.
        xpBox = root.Q("XpBox");

        remainingLabel = xpBox?.Q<Label>("Value");
        levelProgress = xpBox?.Q<ProgressBar>("LevelProgressBar");

        remainingLabel?.SetTextOrHide("0 XP");

        NavigableElement = root.AssertQ("CareerBackground");
        NavigableElement.Clicked(() =>
        {
	        Screens.NavigateTo(new Backend.ContentProvider.BasicScreenAddress(Backend.ContentProvider.ScreenType.CareerScreen));
        }, "statusbar/career");
        NavigableElement.DeactivateChildrenPicking(false);
    }

    public void Set(Backend.Dashboard.StatusBarContext dataContext)
    {
        levelBadge.SetLevel(dataContext.CareerLevel);
        
        if (xpBox == null)
        {
			return;
        }

        // XP is shown only when both the points and the progress are known.
        bool show = dataContext.CareerPointToNextLevel != null && dataContext.CareerProgressToNextLevel != null;
        
        xpBox.SetDisplay(show);

        if (show)
        {
            // The progress is a fraction scaled to the bar's 0–100 range, so 0.25 becomes 25.
            levelProgress.value = dataContext.CareerProgressToNextLevel.Value * 100f;
            remainingLabel.text = $"{dataContext.CareerPointToNextLevel} XP";
        }

    }

    /// <summary>
    /// Only focusability changes. StatusBar turns it off for the copy sitting in the pool.
    /// </summary>
    public override void EnableNavigation(bool enable)
    {
        NavigableElement.focusable = enable;
    }
}
}
