/*
 * Abstract dialog with an optional masked image above the title and message. It is filled either
 * from a marketing view model through SetData or from a notification pop-up through SetPopUpData.
 * Both paths first destroy the old buttons, then set the text and start the image. The marketing
 * path turns button models into DialogActions, which the CreateButton override renders. The pop-up
 * path adds buttons with async actions and analytics ids built from the notification id. The image
 * loads asynchronously; when it finishes, it triggers resizing and relayout. Subclasses decide how
 * to size and place it.
 */
using System;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Notification.PopUp;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public abstract class MarketingDialogBase : Design3Dialog
    {
        private const string MaskPath = "Images/Design3/dialog-mask";
        
        /// <summary>
        /// Created once in Initialize. HasImage counts it only while it is active, and SetImage
        /// keeps it inactive until it has loaded.
        /// </summary>
        protected UIMaskedCachedRawImageView imageView;
        
        public override Color? CustomOverlayColor => Consts.Colors.Design3.Background.OverlayDialog;
        public Action<MarketingDialogBase> PrimaryButton { get; set; }
        public Action<MarketingDialogBase> SecondaryButton { get; set; }
        public IMarketingDialogViewModel ViewModel { get; private set; }
        
        protected bool HasImage => imageView != null && imageView.Active;

        protected override void Initialize()
        {
            base.Initialize();
            
            DefaultWidth = 960;
            BackgroundColor = Consts.Colors.Clear;
            
            imageView = UIRect.Create<UIMaskedCachedRawImageView>(transform, "imageView");
            imageView.LoadRawImage = true;
            imageView.MaskTexture = Resources.Load<Texture2D>(MaskPath);
            
            SetCancellable();
        }
 
        /// <summary>
        /// This method does not resize the dialog; SetPreferredSize is called later by the
        /// image-loaded callback.
        /// </summary>
        public void SetData(IMarketingDialogViewModel model)
        {
            if (model == null)
            {
                return;
            }
            
            ClearActions();
            
            ViewModel = model;
            
            SetSecondaryButton(ViewModel.SecondaryButton);
            SetPrimaryButton(ViewModel.PrimaryButton);
            SetTitle(ViewModel.Title);
            SetMessage(ViewModel.Message);
            SetImage(ViewModel.ImageUrl);
            SetCloseButtonAnalytics(ViewModel.CloseButtonAnalyticsId);
        }
        
        /// <summary>
        /// ViewModel is not updated on this path and keeps whatever the last SetData call stored.
        /// The primary button is added before the secondary one, the reverse of SetData.
        /// </summary>
        public void SetPopUpData(PopUpViewModel popUp)
        {
            if (popUp == null)
            {
                return;
            }
            
            ClearActions();
            
            SetTitle(popUp.Title);
            SetMessage(popUp.SubTitle);
            SetImage(popUp.ImageUrl);
            
            if (popUp.PrimaryButton is not null)
            {
                SetButton(popUp.PrimaryButton, popUp.NotificationId, ButtonStyles.Accent.Large);
            }
            if (popUp.SecondaryButton is not null)
            {
                SetButton(popUp.SecondaryButton, popUp.NotificationId, ButtonStyles.Tertiary.Large);
            }
            
            // A close id is always set here. For example, notification "n1" gives
            // "notificationPopUp/n1/close" for both values.
            SetCloseButtonAnalytics(new AnalyticsComponentButtonId(
                $"notificationPopUp/{popUp.NotificationId}/close", 
                $"notificationPopUp/{popUp.NotificationId}/close"));
        }

        private void SetImage(string url)
        {
            // A null or empty URL hides the image and starts no load.
            if (url.IsNullOrEmpty())
            {
                imageView.Hidden = true;
                return;
            }
            
            imageView.Active = true;
            imageView.Url = url;

            // An image that is already loaded stays active and appears at once. Otherwise it stays
            // inactive until its Loaded callback runs, and each call replaces the previous
            // callback.
            if (imageView.IsLoaded == false)
            {
                // Hide the image until it is actually loaded
                imageView.Active = false;
                imageView.Loaded = () =>
                {
                    imageView.Active = true;
                    // The image is reactivated before resizing so HasImage is true when the
                    // subclass adds its height; the layout flag then repositions the children.
                    SetPreferredSize();
                    NeedsLayoutChildren = true;
                };
            }
        }
        private void SetSecondaryButton(MarketingButtonViewModel marketingButtonModel)
        {
            if (marketingButtonModel == null)
            {
                return;
            }
            AddButton(CreateDialogActionForButton(marketingButtonModel, () =>
            {
                SecondaryButton?.Invoke(this);
            }));
        }

        private void SetPrimaryButton(MarketingButtonViewModel marketingButtonModel)
        {
            if (marketingButtonModel == null)
            {
                return;
            }
            AddButton(CreateDialogActionForButton(marketingButtonModel, () =>
            {
                PrimaryButton?.Invoke(this);
            }));
        }

        private void SetButton(PopUpButtonViewModel buttonViewModel, string notificationId, Styles.ButtonStyle style)
        {
            // For example, notification "n1" and impression "buy" give "notificationPopUp/n1/buy",
            // which is used as both analytics values.
            var impression = $"notificationPopUp/{notificationId}/{buttonViewModel.Impression}";
            var button = AddButton(buttonViewModel.Text, async () =>
            {
                // A missing Action counts as success. When the action returns false, the dialog
                // stays open and an error toast is shown.
                if (buttonViewModel.Action == null || await buttonViewModel.Action())
                {
                    // everything went fine => close the dialog
                    CancelAction?.Invoke();
                }
                else
                {
                    new Toast(I18n.General.Get("oopsTryAgainError"), ToastStyle.Error).Show();
                }
            }, style.With(layout: new SimpleButtonLayout(SimpleButtonLayout.LayoutType.IconRightOfText)),
                buttonViewModel.IconUrl);
            // These analytics are attached after AddButton returns, because this path builds no
            // DialogActionWithAnalytics.
            button.GetAnalytics().Init(new AnalyticsComponentButtonId(impression, impression));
        }

        private void SetCloseButtonAnalytics(AnalyticsComponentButtonId analyticsId)
        {
            if (analyticsId == null)
            {
                return;
            }
            
            CloseButton.GetAnalytics().Init(analyticsId);
        }
        
        private void ClearActions()
        {
            Buttons.ForEach(x => Destroy(x.gameObject));
            Buttons.Clear();
        }

        /// <summary>
        /// Accent maps to the large accent style; every other style maps to the large tertiary
        /// style. The button is built by ButtonFactory instead of the base class, and its name is
        /// the action name plus "Button".
        /// </summary>
        protected override SimpleButton CreateButton(DialogAction action)
        {
            var style = action.Style == DialogActionStyle.Accent ? 
                ButtonStyles.Accent.Large : ButtonStyles.Tertiary.Large;
            var result = ButtonFactory.Design3.Create(this.transform, action.Name + "Button", 
                style, action.Title, action: action.Action.Invoke);
            if (action is DialogActionWithAnalytics dialogActionWithAnalytics)
            {
                result.GetAnalytics().Init(dialogActionWithAnalytics.AnalyticsButtonId);
            }
            return result;
        }

        /// <summary>
        /// Chooses the action type by whether an analytics id exists, because
        /// DialogActionWithAnalytics rejects null.
        /// </summary>
        private static DialogAction CreateDialogActionForButton(MarketingButtonViewModel buttonViewModel, Action action)
        {
            return buttonViewModel.AnalyticsId != null
                ? new DialogActionWithAnalytics(buttonViewModel.Title, buttonViewModel.ActionStyle, buttonViewModel.AnalyticsId, action)
                : new DialogAction(buttonViewModel.Title, buttonViewModel.ActionStyle, action);
        }
    }
}
