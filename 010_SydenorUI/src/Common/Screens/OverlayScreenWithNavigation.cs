/*
 * Overlay screen with controller navigation and a transparent, screen-sized close button that
 * closes the screen when clicked. Subclasses fill the navigation in InnerNavigation. Setting
 * NeedsUpdateNavigation makes the next Update rebuild the navigation once, and it starts true so
 * the first frame builds it.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Navigation;
using PeldaRia.UI;

namespace Sydenor.UI.Common.Screens
{
    public abstract class OverlayScreenWithNavigation : OverlayScreen, INavigableScreen
    {
        private UINavigation navigation;
        private SimpleButton closeButton;

        protected bool NeedsUpdateNavigation = true;

        protected abstract void InnerNavigation(UINavigation navigation);

        protected bool CloseOnClick
        {
            // Only valid after Initialize has created the close button.
            get => closeButton.Active;
            set => closeButton.Active = value;
        }

        protected override void Awake()
        {
            base.Awake();
            navigation = AddComponent<UINavigation>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCloseButton();
        }

        protected override void Update()
        {
            base.Update();

            if (NeedsUpdateNavigation)
            {
                NeedsUpdateNavigation = false;
                UpdateNavigation();
            }
        }

        public void UpdateNavigation()
        {
            if (navigation == null || !navigation.enabled)
                return;
            
            // Clearing before InnerNavigation keeps nodes from an earlier build from lingering.
            navigation.Clear();
            InnerNavigation(navigation);
            navigation.UpdateTopology();
        }

        private void CreateCloseButton()
        {
            closeButton = Create<SimpleButton>(transform, "closeButton");
            closeButton.BackgroundColor = Colors.Clear;
            closeButton.Action = Close;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Sized to the whole screen; its position is left as created.
            closeButton.Size = Size;
        }
    }
}
