/*
 * Shows the current gear during training and picks between two views: a one-gear view for
 * sequential shifting and a two-gear view for front and rear shifting. Two handled messages drive
 * it. ShiftingStateMessage sets visibility and the settled gear, while CurrentGearChangedMessage
 * switches to the matching view and starts its animation. The widget asks for a fresh state by
 * dispatching ShiftingStateCommand when attached to a panel and from Init.
 */
namespace Sydenor.UI.UIToolkit.Training.Shifting
{
    using Caliburn.Micro;
    using Sydenor.Backend.Device.Shifting;
    using Sydenor.Backend.Device.Shifting.Message;
    using Sydenor.UI.Training.Shifting;
    using Sydenor.UI.UIToolkit.Common.Elements.Utils;
    using Sydenor.UI.UIToolkit.Training.Customization;

    public class ShiftingWidget : UitkTemplateScript, ITrainingScreenWidget,
        IHandle<ShiftingStateMessage>, IHandle<CurrentGearChangedMessage>
    {
        private readonly OneGearShiftingView oneGearView;
        private readonly TwoGearShiftingView twoGearView;

        public ShiftingWidget(UnityEngine.UIElements.VisualElement root)
            : base(root)
        {
            var bg = root.AssertQ("Background");
            // Both views receive the same Background element, so their animation classes are
            // toggled on it rather than on each view's own root.
            this.oneGearView = new OneGearShiftingView(root.AssertQ("OneGearShiftingView"), bg);
            this.twoGearView = new TwoGearShiftingView(root.AssertQ("TwoGearShiftingView"), bg);

            this.oneGearView.SetDisplay(false);
            this.twoGearView.SetDisplay(false);

            root.RegisterCallback<UnityEngine.UIElements.AttachToPanelEvent>(_ =>
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShiftingStateCommand());
            });

            // The widget and both views start hidden until a state message reports shifting as
            // active.
            this.SetDisplay(false);
        }

        public void Init()
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new ShiftingStateCommand());
        }

        void IHandle<ShiftingStateMessage>.Handle(ShiftingStateMessage msg)
        {
            if (this.IsDetached || msg == null)
            {
                return;
            }

            // Visibility follows Active before any other check, so an inactive message always
            // hides the widget. An active message with no shifting type or no gear leaves the
            // views as they were.
            this.SetDisplay(msg.Active);

            if (!msg.Active || msg.ShiftingType == ShiftingType.None || msg.CurrentGear == null)
            {
                return;
            }

            switch (msg.ShiftingType)
            {
                case ShiftingType.Sequential:
                    this.twoGearView.SetDisplay(false);
                    this.oneGearView.SetGear(msg.CurrentGear);
                    this.oneGearView.SetDisplay(true);
                    break;
                case ShiftingType.FronAndRear:
                    this.oneGearView.SetDisplay(false);
                    this.twoGearView.SetGear(msg.CurrentGear.FrontGearIndex, msg.CurrentGear.RearGearIndex);
                    this.twoGearView.SetDisplay(true);
                    break;
                // Any other shifting type hides the widget as well as both views.
                default:
                    this.oneGearView.SetDisplay(false);
                    this.twoGearView.SetDisplay(false);
                    this.SetDisplay(false);
                    break;
            }
        }

        void IHandle<CurrentGearChangedMessage>.Handle(CurrentGearChangedMessage msg)
        {
            if (this.IsDetached || msg == null)
            {
                return;
            }

            switch (msg.ShiftingType)
            {
                case ShiftingType.Sequential:
                    this.twoGearView.SetDisplay(false);
                    this.oneGearView.SetDisplay(true);
                    // A sequential change animates only when the rear index changed; otherwise the
                    // label is set without animation.
                    if (msg.RearGearChanged)
                    {
                        this.oneGearView.SetAnimated(msg.TargetGear, msg.PreviousGear);
                    }
                    else
                    {
                        this.oneGearView.SetGear(msg.TargetGear);
                    }

                    break;
                case ShiftingType.FronAndRear:
                    this.oneGearView.SetDisplay(false);
                    this.twoGearView.SetDisplay(true);
                    // Both current labels are set before the animation starts. A front change
                    // takes precedence, so when both front and rear changed, only the front
                    // animates.
                    this.twoGearView.SetGear(msg.TargetGear.FrontGearIndex, msg.TargetGear.RearGearIndex);

                    if (msg.FrontGearChanged)
                    {
                        this.twoGearView.SetFrontAnimated(msg.TargetGear, msg.PreviousGear);
                    }
                    else if (msg.RearGearChanged)
                    {
                        this.twoGearView.SetRearAnimated(msg.TargetGear, msg.PreviousGear);
                    }

                    break;
                default:
                    this.oneGearView.SetDisplay(false);
                    this.twoGearView.SetDisplay(false);
                    break;
            }
        }
    }
}
