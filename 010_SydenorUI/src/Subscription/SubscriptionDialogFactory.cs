using Caliburn.Micro;
using PeldaRia.UI;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.UI.Common.Dialog.QR;

namespace Sydenor.UI.Subscription
{
    /// <summary>
    /// Dialogs about the rider's subscription.
    /// </summary>
    public static class SubscriptionDialogFactory
    {
        /// <summary>
        /// Shows where the subscription is managed: the account portal's subscription page as a QR
        /// code, for platforms that open no browser.
        /// </summary>
        public static QRDialog CreateSubscriptionInfoDialog()
        {
            var dialog = UIRect.Create<QRDialog>();
            dialog.SetData(QRDialogViewModelFactory.CreateSubscription(IoC.Get<SydenorUrlProvider>()));
            return dialog;
        }
    }
}
