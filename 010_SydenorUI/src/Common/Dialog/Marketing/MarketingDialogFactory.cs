using PeldaRia.Common;
using PeldaRia.UI;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.Marketing
{
    public static class MarketingDialogFactory
    {
        /// <summary>
        ///     Creates either <see cref="MarketingDialogDesktop"/> or <see cref="MarketingDialogMobile"/>, depending
        ///     on whether the current platform is a mobile device or not.
        /// </summary>
        public static MarketingDialogBase Create()
        {
            // Desktop is the default choice; only mobile platforms get the mobile layout.
            if (Platform.IsMobile == false)
            {
                return UIRect.Create<MarketingDialogDesktop>();
            }

            return UIRect.Create<MarketingDialogMobile>();
        }
    }
}
