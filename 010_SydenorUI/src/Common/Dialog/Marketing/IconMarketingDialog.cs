/*
 * Shows a coloured status icon above the title and message, plus up to two buttons taken from a
 * marketing view model. Initialize creates the icon once. SetData then clears old buttons, adds
 * new ones, sets the text, icon and close-button analytics, and recalculates size. LayoutChildren
 * moves the title and message below the icon. Success is read inside SetData, so it must be set
 * first. Button clicks call the PrimaryButton or SecondaryButton callback with this dialog; those
 * callbacks are read at click time, so they can be assigned after SetData.
 */
using System;
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public class IconMarketingDialog : Design3Dialog
    {
        /// <summary>
        /// Resource paths for Resources.Load, chosen by Success in SetIcon.
        /// </summary>
        private const string SuccessIconPath = "Images/Design3/icon-info"; 
        private const string ErrorIconPath = "Images/Design3/icon-error"; 
        
        protected UIImage icon;
        public Action<IconMarketingDialog> PrimaryButton { get; set; }
        public Action<IconMarketingDialog> SecondaryButton { get; set; }
        public IMarketingDialogViewModel ViewModel { get; private set; }
        
        /// <summary>
        /// Read only by SetIcon during SetData; changing it later has no effect until the next
        /// SetData call.
        /// </summary>
        public bool Success { get; set; }
        
         protected override void Initialize()
        {
            base.Initialize();
            
            icon = UIRect.Create<UIImage>(transform, "icon");
            icon.Size = new Vector2(40, 40);
            SetCancellable();
        }
 
        /// <summary>
        /// A null model returns early and leaves the previous content and ViewModel in place.
        /// ClearActions runs first so that repeated calls do not stack buttons. The secondary
        /// button is added before the primary one. SetPreferredSize runs last because the height
        /// depends on the new text and icon.
        /// </summary>
        public virtual void SetData(IMarketingDialogViewModel model)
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
            SetIcon();
            
            SetCloseButtonAnalytics(ViewModel.CloseButtonAnalyticsId);
            
            SetPreferredSize();
        }
        
        private void SetIcon()
        {
            icon.Sprite = Success ? Resources.Load<Sprite>(SuccessIconPath) : Resources.Load<Sprite>(ErrorIconPath);
            // The sprite and its tint are both chosen by Success, so the two always match.
            icon.Color = Success ? new Color(0.51f, 0.72f, 0.24f, 1f) : new Color(0.89f, 0.36f, 0.18f, 1f);
        }
        
        private void SetSecondaryButton(MarketingButtonViewModel marketingButtonModel)
        {
            if (marketingButtonModel == null)
            {
                return;
            }
            // The lambda reads SecondaryButton only when the button is clicked, so a callback
            // assigned later still fires.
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
 
        private void SetCloseButtonAnalytics(AnalyticsComponentButtonId analyticsId)
        {
            if (analyticsId == null)
            {
                return;
            }
            
            // A null id returns before this line and leaves the close button's analytics
            // untouched.
            CloseButton.GetAnalytics().Init(analyticsId);
        }
        
        private void ClearActions()
        {
            // Destroys each button's game object before emptying the list, so old buttons do not
            // remain in the scene.
            Buttons.ForEach(x => Destroy(x.gameObject));
            Buttons.Clear();
        }
 
        /// <summary>
        /// The base class builds the button. Only a DialogActionWithAnalytics also gets its
        /// analytics initialized.
        /// </summary>
        protected override SimpleButton CreateButton(DialogAction action)
        {
            var result = base.CreateButton(action);
            if (action is DialogActionWithAnalytics dialogActionWithAnalytics)
            {
                result.GetAnalytics().Init(dialogActionWithAnalytics.AnalyticsButtonId);
            }
            return result;
        }
 
        public override void SetPreferredSize()
        {
            base.SetPreferredSize();
            // The icon height plus one spacing is added every time, whether the icon is active or
            // not.
            Height += icon.Height + VerticalSpacing;
        }
        
        protected override void LayoutChildren()
        {
            base.LayoutChildren();
            
            // For example, with Insets.top 24, a 40-pixel icon and VerticalSpacing 16, the icon
            // spans 24 to 64 and the title starts at 80.
            if (icon.Active)
            {
                icon.Top = Insets.top;
                icon.Left = Insets.left;
                titleLabel.Top = icon.Bottom + VerticalSpacing;
                messageLabel.Top = titleLabel.Bottom + VerticalSpacing;
            }
        }
        
        /// <summary>
        /// The type is chosen by whether an analytics id exists, because DialogActionWithAnalytics
        /// throws on a null id.
        /// </summary>
        private static DialogAction CreateDialogActionForButton(MarketingButtonViewModel buttonViewModel, Action action)
        {
            return buttonViewModel.AnalyticsId != null
                ? new DialogActionWithAnalytics(buttonViewModel.Title, buttonViewModel.ActionStyle, buttonViewModel.AnalyticsId, action)
                : new DialogAction(buttonViewModel.Title, buttonViewModel.ActionStyle, action);
        }
    }
}
