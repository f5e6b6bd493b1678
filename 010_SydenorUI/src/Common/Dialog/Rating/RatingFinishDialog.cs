/*
 * Closes the rating flow with a thank-you dialog that shows a heart icon, a title and a message.
 * Its one button hides the dialog through the dispatcher. The view is reported to analytics on
 * Start.
 */
using Caliburn.Micro;
using Sydenor.Backend.AnalyticsNew.Common;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using PeldaRia.Analytics;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Rating
{
    public class RatingFinishDialog : Design3Dialog, IAddressableAnalyticView
    {
        private const string HeartIconPath = "Images/Rating/heart_icon";
        private const string AnalyticsViewName = "rating-finished-dialog";
        private const string DoneButtonName = "done";

        private IUiAnalyticsManager uiAnalyticsManager;

        private UIRawImage successIcon;
        private SimpleButton closeButton;

        protected override void Awake()
        {
            base.Awake();
            uiAnalyticsManager = IoC.Get<IUiAnalyticsManager>();
        }

        protected override void Start()
        {
            base.Start();
            uiAnalyticsManager.SendView<RatingFinishDialog>(this);
        }

        protected override void Initialize()
        {
            base.Initialize();

            successIcon = UIRect.Create<UIRawImage>(transform, "successIcon");
            // Loads the icon texture from the Resources folder by path.
            successIcon.Texture = Resources.Load<Texture2D>(HeartIconPath);
            successIcon.Size = new Vector2(225f, 225f);

            SetTitle(I18n.Get("RatingThankYou"));
            SetMessage(I18n.Get("RatingThankYouDescription"));
            messageLabel.HorizontalAlignment = TMPro.HorizontalAlignmentOptions.Center;

            // The label is upper-cased for display. The button hides this dialog directly and
            // sends nothing.
            closeButton = AddButton(I18n.Get("RatingClose").ToUpper(), DialogActionStyle.Cancel, () => { UIController.Instance.AppCommandDispatcher.Dispatch(new HideDialogCommand(this)); }, DoneButtonName);
            ButtonFactory.Design3.Style(closeButton, ButtonStyles.Tertiary.XLarge);
        }

        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // Extra height covers the 225-unit icon plus one spacing, for example 225 + 48 when
            // the base spacing is 48.
            Height += successIcon.Height + VerticalSpacing;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            // Stacks the content top-down: the icon 40 units from the top, the title 40 below the
            // icon, and the message 20 below the title, all centred on the title.
            successIcon.Top = 40f;
            successIcon.CenterX = titleLabel.CenterX;

            titleLabel.Top = successIcon.Bottom + 40f;

            messageLabel.Top = titleLabel.Bottom + 20f;
            messageLabel.CenterX = titleLabel.CenterX;
        }

        public IAddressableViewAnalyticsData AnalyticPath => new ViewAddressableViewAnalyticsData(AnalyticsViewName);

        public override void UpdateNavigation(UINavigation navigation)
        {
            base.UpdateNavigation(navigation);

            var closeButtonNode = navigation.Add(closeButton.ButtonComponent);

            navigation.Default = closeButtonNode;

            navigation.UpdateTopology();
        }
    }
}
