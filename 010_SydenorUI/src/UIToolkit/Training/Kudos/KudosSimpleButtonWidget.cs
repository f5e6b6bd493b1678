/*
 * A single kudos button for the training screen that sends a kudos through the kudos manager and
 * shows an error toast when sending fails. Init wires in the managers, subscribes to the manager's
 * can-send changes to soft-enable the button, and sets visibility. A local user-settings change
 * message or a customization mock recomputes visibility.
 */
using System;
using Caliburn.Micro;
using MPCommon.Messages;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Translation;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Analytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Kudos
{
    public class KudosSimpleButtonWidget : UitkTemplateScript, ITrainingScreenWidget, IHandle<UserSettingsLocalChangedMessage>, ICustomizableMock
    {
        private readonly Button button;
        private IUserSettingsManager userSettingsManager;
        private KudosManager kudosManager;
        private bool? forceDisplay;

        public Action OnClicked { get; set; }

        /// <summary>
        /// A set forceDisplay overrides everything. Because &amp;&amp; binds tighter than ??, the
        /// rest reads as: kudos allowed by the manager and net riders not hidden.
        /// </summary>
        private bool KudosAllowed =>
            forceDisplay ?? (kudosManager?.AreKudosAllowed(false) ?? false) && !userSettingsManager.GetLocalSettings().HideNetRiders;

        private bool CanSendKudos => kudosManager?.CanSendKudos ?? false;

        public KudosSimpleButtonWidget(VisualElement root) : base(root)
        {
            button = root.AssertQ<Button>();
            button.Clicked(() => SendKudos(KudosType.Kudos));
        }

        public void Init(KudosManager manager, IUserSettingsManager userSettingsManager, bool? forceDisplay = null)
        {
            kudosManager = manager;
            this.userSettingsManager = userSettingsManager;
            this.forceDisplay = forceDisplay;

            kudosManager.CanSendKudosChanged += ChangeKudosCanSend;

            UpdateVisibility();
        }

        private void SendKudos(KudosType type)
        {
            // A click does nothing, not even an analytics event, before Init or while the manager
            // says kudos cannot be sent.
            if (!CanSendKudos)
            {
                return;
            }

            var result = kudosManager.SendKudos(type);
            if (result == SendKudosResult.Error)
            {
                new Toast(I18n.Get("KudosFailedToSend"), ToastStyle.Error).Show();
            }
            
            // The analytics event fires for every attempted send, failed or not. For example, type
            // Kudos gives "TrainingScreen_KudosKudosButton".
            AnalyticsExtensions.Fire($"TrainingScreen_{type}KudosButton", $"Training_SendKudos_{type}");
        }

        private void UpdateVisibility()
        {
            // Without a kudos manager, as in a mock before Init, visibility falls back to the
            // user's KudosEnabled local setting. The settings manager is fetched from IoC if none
            // was given.
            if (kudosManager != null)
            {
                SetDisplay(KudosAllowed);
                return;
            }

            userSettingsManager ??= IoC.Get<IUserSettingsManager>();
            SetDisplay(userSettingsManager.GetLocalSettings().KudosEnabled);
        }

        private void ChangeKudosCanSend(bool enabled)
        {
            button.SetSoftEnabled(enabled);
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage a)
        {
            UpdateVisibility();
        }

        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            UpdateVisibility();
        }
    }
}
