/*
 * Shows a kudos button that is displayed in tutorials or when the kudos manager allows kudos, and
 * forwards clicks to the OnClicked callback. Visibility is decided in Init and decided again each
 * time a local user settings change message is handled. The "opened" USS class on the button
 * carries OpenedState.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.User.Settings;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.Kudos
{
    public class KudosButtonWidget : UitkTemplateScript, ITrainingScreenWidget, IHandle<UserSettingsLocalChangedMessage>
    {
        public Action OnClicked { get; set; }
        
        public bool OpenedState
        {
            get => button.ClassListContains("opened");
            set => button.EnableInClassList("opened", value);
        }

        private readonly Button button;
        private KudosManager kudosManager;
        private bool isTutorial;
        /// <summary>
        /// Before Init sets a manager this reads false, so the button stays hidden unless the
        /// screen is a tutorial.
        /// </summary>
        private bool KudosAllowed => kudosManager?.AreKudosAllowed() ?? false;

        public KudosButtonWidget(VisualElement root) : base(root)
        {
            button = root.AssertQ<Button>();
            
            button.Clicked(() => OnClicked?.Invoke());
        }

        public void Init(KudosManager manager, bool isTutorial)
        {
            kudosManager = manager;
            this.isTutorial = isTutorial;
            SetDisplay(isTutorial || KudosAllowed);
        }

        void IHandle<UserSettingsLocalChangedMessage>.Handle(UserSettingsLocalChangedMessage message)
        {
            // Settings can change whether kudos are allowed, so display is recomputed with the
            // same rule as Init.
            SetDisplay(isTutorial || KudosAllowed);
        }
    }
}
