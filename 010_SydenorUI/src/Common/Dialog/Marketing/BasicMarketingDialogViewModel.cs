/*
 * Holds the text, image address, buttons and close-button analytics id for a marketing dialog, and
 * builds ready-made instances for two cases. Its properties have private setters, so they are
 * filled only through the nested Builder. Each With call stores one value, and Build copies all
 * stored values into a new view model. Anything never set stays null, and the dialogs that consume
 * the model skip null buttons and null analytics ids. Both factory methods take their visible text
 * from I18n, so it follows the current language at the moment they are called.
 */
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Sys.RemoteAnalytics.Model;
using PeldaRia.UI.Dialogs;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public class BasicMarketingDialogViewModel : IMarketingDialogViewModel
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string ImageUrl { get; private set; }
        public MarketingButtonViewModel PrimaryButton { get; private set; }
        public MarketingButtonViewModel SecondaryButton { get; private set; }
        public AnalyticsComponentButtonId CloseButtonAnalyticsId { get; private set; }
        
        /// <summary>
        /// The title is the same in both cases; isPaused only swaps the button label and the
        /// message between the resume texts and the buy or upgrade texts. The primary button has an
        /// analytics id, so the dialogs turn it into a DialogActionWithAnalytics. No secondary
        /// button is set, so the dialog shows one button.
        /// </summary>
        public static BasicMarketingDialogViewModel CreateLimitedAccessDialog(bool isPaused)
        {
            string subscribeButtonText = isPaused
                ? I18n.Get("ResumeSubscriptionTitle")
                : I18n.Dashboard.Get("subscriptionButtonUpgradeText");
            string message = isPaused ? I18n.Get("ResumeSubscriptionMessage") : I18n.Get("BuySubscriptionMessage");
            return new BasicMarketingDialogViewModel.Builder()
                .WithTitle(I18n.Dashboard.Get("subscriptionLimitedAccessDialogSubscriptionExpired"))
                .WithMessage(message)
                .WithImageUrl(AppConfig.Services.CdnUrl + "/AppDialogImages/limited_access_dialog_picture.jpg")
                .WithPrimaryButton(new MarketingButtonViewModel(subscribeButtonText, DialogActionStyle.Accent, null,
                    new AnalyticsComponentButtonId(
                        "LimitedAccessDialog_BuyButton", "MarketingDialog_LimitedAccessDialog_BuyButton")))
                .WithAnalyticsCloseButton(new AnalyticsComponentButtonId(
                    "LimitedAccessDialog_CloseButton", "MarketingDialog_LimitedAccessDialog_CloseButton"))
                .Build();
        }
        
        /// <summary>
        /// distanceTarget is passed as the format argument of the localized title. No analytics ids
        /// are given here, so the button becomes a plain DialogAction and the close button's
        /// analytics stay uninitialized.
        /// </summary>
        public static BasicMarketingDialogViewModel CreateGlobalChallengeStageStartedDialog(string imageUrl, string distanceTarget)
        {
            return new BasicMarketingDialogViewModel.Builder()
                .WithTitle(I18n.Get("GlobalChallengeStagePopupTitle", distanceTarget))
                .WithMessage(I18n.Get("GlobalChallengeStagePopupMessage"))
                .WithImageUrl(imageUrl)
                .WithPrimaryButton(new MarketingButtonViewModel(I18n.Get("GLobalChallengeNewStagePopupButton"), DialogActionStyle.Accent,
                    null))
                .Build();
        }
        
        /// <summary>
        /// Each With method returns the same builder, so calls can be chained; calling one twice
        /// keeps the last value. Build can run more than once, and every result shares the same
        /// button objects.
        /// </summary>
        public class Builder
        {
            private string title;
            private string message;
            private string imageUrl;
            private MarketingButtonViewModel primaryButton;
            private MarketingButtonViewModel secondaryButton;
            private AnalyticsComponentButtonId closeButtonAnalyticsId;
            
            public Builder WithTitle(string title)
            {
                this.title = title;
                return this;
            }
            
            public Builder WithMessage(string message)
            {
                this.message = message;
                return this;
            }
            
            public Builder WithImageUrl(string imageUrl)
            {
                this.imageUrl = imageUrl;
                return this;
            }
            
            public Builder WithPrimaryButton(MarketingButtonViewModel primaryButton)
            {
                this.primaryButton = primaryButton;
                return this;
            }
            
            public Builder WithSecondaryButton(MarketingButtonViewModel secondaryButton)
            {
                this.secondaryButton = secondaryButton;
                return this;
            }
            
            public Builder WithAnalyticsCloseButton(AnalyticsComponentButtonId closeButtonAnalyticsId)
            {
                this.closeButtonAnalyticsId = closeButtonAnalyticsId;
                return this;
            }
            
            /// <summary>
            /// Object initializer syntax can set the private setters because Builder is nested
            /// inside the view model class.
            /// </summary>
            public BasicMarketingDialogViewModel Build()
            {
                return new BasicMarketingDialogViewModel()
                {
                    Title = title,
                    Message = message,
                    ImageUrl = imageUrl,
                    PrimaryButton = primaryButton,
                    SecondaryButton = secondaryButton,
                    CloseButtonAnalyticsId = closeButtonAnalyticsId
                };
            }
        }
        
    }
}
