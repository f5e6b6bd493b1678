/*
 * Shows a challenge promo reward and lets the user join it or open more information. A container
 * load calls Set, which stores the container and rebuilds labels, the promo image and the stage
 * badges from its view model. The Join button starts registration through a manager resolved from
 * the IoC container. The More Info button uses the stored container's web URL.
 */
namespace Sydenor.UI.UIToolkit.Detail;
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;

using System.Threading.Tasks;
using UnityEngine.UIElements;
using Caliburn.Micro;
using Sydenor.Backend.GlobalChallenge.Content.Container;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.GlobalChallenge;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Image;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;

/// <summary>
/// Displays the global challenge special reward. Initially shows the promotional
/// image, title and a Join button. Once joined, the Join button is hidden and a
/// stage overview is shown.
/// </summary>
public class GlobalChallengeSpecialReward : DetailContainerScript
{
    /// <summary>
    /// Resolved once in the constructor and used only by the Join button handler.
    /// </summary>
    private readonly IGlobalChallengeRegistrationManager registrationManager;

    private readonly Label titleLabel;
    private readonly Label descriptionLabel;

    private readonly Button joinButton;
    private readonly Button moreInfoButton;

    private readonly RemoteImage promoImage;

    private readonly VisualElement stagesOverview;
    private readonly VisualElement badges;
    private readonly Label completedStages;
    private readonly Label totalStages;

    /// <summary>
    /// Last loaded container, kept so OpenMoreInfo can read its web URL after Set returns.
    /// </summary>
    private GlobalChallengeSpecialRewardContainer data;

    public GlobalChallengeSpecialReward(VisualElement root, GlobalChallengeSpecialRewardContainer container) : this(root)
    {
        this.InitContainer(container);
    }

    public GlobalChallengeSpecialReward(VisualElement root) : base(root)
    {
        RegisterContainerLoaded<GlobalChallengeSpecialRewardContainer>(Set);

        registrationManager = IoC.Get<IGlobalChallengeRegistrationManager>();

        titleLabel = root.AssertQ<Label>("Title");
        descriptionLabel = root.AssertQ<Label>("Description");

        joinButton = root.AssertQ<Button>("Join");
        moreInfoButton = root.AssertQ<Button>("MoreInfo");

        promoImage = root.AssertQ<RemoteImage>("PromoImage");

        stagesOverview = root.AssertQ<VisualElement>("StagesOverview");
        badges = stagesOverview.AssertQ<VisualElement>("Badges");
        completedStages = stagesOverview.AssertQ<Label>("CompletedStages");
        totalStages = stagesOverview.AssertQ<Label>("TotalStages");

        joinButton.AsyncClicked(RegisterToChallengeAsync);
        moreInfoButton.Clicked(OpenMoreInfo);
    }

    /// <summary>
    /// The container is stored before the null check, so OpenMoreInfo still sees it when the promo
    /// reward is missing.
    /// </summary>
    private void Set(GlobalChallengeSpecialRewardContainer container)
    {
        data = container;
        var vm = container.Data;

        // Without a view model or promo reward, every element keeps whatever the previous call
        // wrote.
        if (vm?.PromoReward is null) return;

        // Join button and stage overview swap on Joined: before joining only Join shows, after it
        // only the overview.
        joinButton.SetDisplay(!vm.Joined);

        titleLabel.text = vm.PromoReward.Title.ToUpper();
        descriptionLabel.text = vm.PromoReward.Description;
        promoImage.Url = vm.PromoReward.ImageUrl;

        stagesOverview.SetDisplay(vm.Joined);
        completedStages.text = vm.UserCompletedStageIndices.Count.ToString();
        // With 2 completed out of 5 stages the labels read "2" and " / 5"; completedStages counts
        // indices, so duplicate entries would inflate it.
        totalStages.text = " / " + vm.Stages.Count;

        SetBadges(vm);
    }

    /// <summary>
    /// Rebuilds the badge row from scratch, one badge per stage in Stages order.
    /// </summary>
    private void SetBadges(Sydenor.Backend.GlobalChallenge.Model.GlobalChallengeSpecialRewardViewModel vm)
    {
        badges.Clear();

        for (int i = 0; i < vm.Stages.Count; i++)
        {
            var stageBadge = new RemoteImage { Url = vm.Stages[i].BadgeUrl };
            stageBadge.AddToClassList("badge");

            var completedIcon = new UnityEngine.UIElements.Image { name = "CompletedIcon" };
            completedIcon.AddToClassList("icon");
            stageBadge.Add(completedIcon);

            // A CompletedIcon child is added to every badge; only the completed class, set when
            // the stage index is in UserCompletedStageIndices, marks finished stages.
            stageBadge.EnableInClassList("completed", vm.UserCompletedStageIndices.Contains(i));

            badges.Add(stageBadge);
        }
    }

    /// <summary>
    /// Changes no UI itself; the button and overview update only when Set runs again with new data.
    /// </summary>
    private async Task RegisterToChallengeAsync()
    {
        await registrationManager.RegisterForChallengeAsync();
    }

    private void OpenMoreInfo()
    {
        // Does nothing until a container with data has loaded.
        if (data?.Data is null) return;

        // When the platform cannot open an external browser, the URL is offered through a QR
        // dialog instead of being opened directly.
        if (!Sydenor.Backend.Settings.AppConfig.TargetPlatform.CanUseExternalBrowser)
        {
            Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateGlobalChallengeMoreInfo(data.Data.WebUrl)), true);
            return;
        }

        UIUtils.OpenUrl(data.Data.WebUrl);
    }
}
