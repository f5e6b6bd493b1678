/*
 * Action buttons on a training plan detail page, shown by the plan's state: join, ride next, leave
 * and repeat. A single TrainingPlanControlComponent carries out all four actions, and Set hands it
 * the current view model while toggling which buttons are visible. Leave and repeat first open a
 * confirmation dialog, and the component's action runs only from that dialog's confirming button.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.TrainingPlan.Model;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.TrainingPlan.Content.Components;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.Backend.Translation;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class TrainingPlanButtons : DetailContainerScript
    {
        private readonly Button joinButton;
        private readonly Button rideNextButton;
        private readonly Button leaveButton;
        private readonly Button repeatButton;
        private readonly TrainingPlanControlComponent controlComponent;

        public TrainingPlanButtons(VisualElement root, DetailPageButtonsContainer<TrainingPlanButtonsViewModel> container)
            : this(root)
        {
            InitContainer(container);
        }

        public TrainingPlanButtons(VisualElement root)
            : base(root)
        {
            // Created before the buttons are wired, because the handlers below bind directly to
            // its methods.
            controlComponent = new TrainingPlanControlComponent();
            RegisterContainerLoaded<DetailPageButtonsContainer<TrainingPlanButtonsViewModel>>(Set);
            joinButton = root.AssertQ<Button>("Join");
            rideNextButton = root.AssertQ<Button>("RideNext");
            leaveButton = root.AssertQ<Button>("Leave");
            repeatButton = root.AssertQ<Button>("Repeat");
            
            // Join is passed to AsyncClicked, while the other three buttons use Clicked.
            joinButton.AsyncClicked(controlComponent.Join);
            rideNextButton.Clicked(controlComponent.GoToNextUnit);
            leaveButton.Clicked(ShowLeaveDialog);
            repeatButton.Clicked(ShowRepeatDialog);
        }
        
        public void Set(DetailPageButtonsContainer<TrainingPlanButtonsViewModel> container)
        {
            var data = container.Data;
            controlComponent.SetTrainingPlan(data);

            // Visibility by state: NotRegistered shows Join, InProgress shows RideNext and Leave,
            // Completed shows Repeat; any other state hides all four.
            joinButton.SetDisplay(data.State == global::SoldeTia.Bff.Model.Content.Response.TrainingPlan.TrainingPlanState.NotRegistered);
            rideNextButton.SetDisplay(data.State == global::SoldeTia.Bff.Model.Content.Response.TrainingPlan.TrainingPlanState.InProgress);
            leaveButton.SetDisplay(data.State == global::SoldeTia.Bff.Model.Content.Response.TrainingPlan.TrainingPlanState.InProgress);
            repeatButton.SetDisplay(data.State == global::SoldeTia.Bff.Model.Content.Response.TrainingPlan.TrainingPlanState.Completed);
        }

        private void ShowLeaveDialog()
        {
            // The cancel button carries no action; only the danger-styled button calls Leave on
            // the component.
            Screens.ShowUitkDialog(new SimpleUitkDialog(
                I18n.Get("TrainingPlanJoinDialogTitle"),
                I18n.Get("TrainingPlanJoinDialogText"),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("CancelButton")),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Danger,
                    I18n.Get("TrainingPlanJoinDialogLeave"),
                    controlComponent.Leave)));
        }

        private void ShowRepeatDialog()
        {
            // Confirming a repeat calls Join on the component, the same action as the join button.
            Screens.ShowUitkDialog(new SimpleUitkDialog(
                I18n.Get("TrainingPlanRepeatDialogTitle"),
                I18n.Get("TrainingPlanRepeatDialogText"),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Alternative,
                    I18n.Get("TrainingPlanJoinDialogCancel")),
                new SimpleUitkDialog.ButtonDefinition(
                    SimpleUitkDialog.ButtonStyle.Danger,
                    I18n.Get("TrainingPlanRepeatDialogRepeat"),
                    controlComponent.Join)));
        }
    }
}
