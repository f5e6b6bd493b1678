using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.UI.Common.Content.Layouts;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Screens;
using Sydenor.UI.ContentMenu;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Common.Content.Screens
{
    /// <summary>
    /// Screen that show content provided from content provider, standard content navigation menu,
    /// and provides access to other screens.
    /// </summary>
    public abstract class ContentScreen : AddressableScreen, INavigableScreen
    {
        /// <summary>
        /// Content menu on the left
        /// </summary>
        protected ContentMenuView ContentMenuView { get; private set; }

        /// <summary>
        /// Content part that is on the right side.
        /// </summary>
        protected UIRect ContentView { get; private set; }

        /// <summary>
        /// Safe offset column between iOS sidebar and menu. Applies only on iOS. 
        /// </summary>
        UIView safeOffset;

        /// <summary>
        /// Navigation for this screen.
        /// </summary>
        protected UINavigation navigation;

        /// <summary>
        /// When true, screen's UINavigation will be updated on next Update().
        /// </summary>
        protected bool NeedsNavigationUpdate = true;

        protected override void Initialize()
        {
            base.Initialize();
            navigation = AddComponent<UINavigation>();
            
            CreateBackgroundImage();
            
            ContentMenuView = UIRect.Create<ContentMenuView>(transform, name: "ContentMenuView");
            safeOffset = UIRect.Create<UIView>(transform, name: "safeOffset");
            safeOffset.BackgroundColor = ContentMenuView.BackgroundColor;
            
            // When the menu depends on the address it is built in OnAddressChanged instead, once
            // the address is known.
            if (!UpdateMenuOnAddressChange)
                ContentMenuSetup(ContentMenuView);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateNavigation();
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // The menu and the safe offset column always span the full screen height.
            ContentMenuView.Height =  safeOffset.Height = Height;
            ContentMenuView.Width = 136;

            // The offset column sits at the far left; its width is the safe area inset, so the
            // menu starts right after it.
            safeOffset.Width = SafeAreaLeftOffset;

            ContentMenuView.Left = safeOffset.Right;

            // Before SetContentView is called there is no content area to place, so only the menu
            // is laid out.
            if (ContentView == null) return;

            ContentView.Top = 0;
            ContentView.Left = ContentMenuView.Right;
            ContentView.Height = Height;
            // The content fills the rest of the width; with a 1920 wide screen and a 40 inset the
            // menu ends at 176, leaving 1744.
            ContentView.Width = Width - ContentMenuView.Right;
        }

        /// <summary>
        /// Setups content menu.
        /// </summary>
        /// <param name="menu">Menu panel to set up</param>
        protected abstract void ContentMenuSetup(ContentMenuView menu);

        protected override bool ShouldLoadContainers()
        {
            // Loads when there is no content view that can report its state, or when it has not
            // loaded its containers yet.
            return !(ContentView is IContentView cv) || !cv.ContainersLoaded();
        }

        protected override void ShowErrorView(bool show)
        {
            if (ContentView is IContentView cv) cv.ShowErrorView(show);
        }

        protected override void Populate(IContentContainer container)
        {
            try
            {
                (ContentView as IContentView)?.Set(container);
                NeedsLayoutChildren = true;
            }
            catch (Backend.ContentProvider.Exceptions.ContentProviderException)
            {
                ShowErrorView(true);
            }
        }

        protected override void Refresh(IContentContainer container)
        {
            // Refreshes that are not composite containers, or that failed, are dropped so the
            // content shown stays as it is.
            if (!(container is ICompositeContentContainer cc) || cc.IsFaulted) 
            {
                return;
            }
            
            if (ContentView is IContentView cv)
            {
                cv.Refresh(container);
            }
        }

        /// <summary>
        /// Sets content view such that it's manageable by this component, eg.
        /// resized based on the content menu resize.
        /// </summary>
        /// <param name="view">Content view to set</param>
        protected void SetContentView(UIRect view)
        {
            ContentView = view;
            if (ContentView is IContentView cv)
            {
                // The content view's retry action reloads this screen's containers.
                cv.RetryLoadCallback += ReloadContainers;
            }

            NeedsLayoutChildren = true;
        }
        
        protected override void OnAddressChanged()
        {
            base.OnAddressChanged();
            if (UpdateMenuOnAddressChange)
            {
                // The old buttons are cleared first so rebuilding does not duplicate them, and
                // navigation is rebuilt on the next Update.
                ContentMenuView.ClearButtons();
                ContentMenuSetup(ContentMenuView);
                ContentMenuView.NeedsLayoutChildren = true;
                NeedsNavigationUpdate = true;
            }
            ContentMenuView.SelectButton(Address);
        }

        protected virtual bool UpdateMenuOnAddressChange => false;

        protected override void Update()
        {
            base.Update();
            if(NeedsNavigationUpdate)
            {
                // The flag is reset before rebuilding so a request raised during the rebuild is
                // kept for the next frame.
                NeedsNavigationUpdate = false;
                UpdateNavigation();
            }
        }

        /// <summary>
        /// Updates navigation of this screen.
        /// </summary>
        public virtual void UpdateNavigation()
        {
            // Called from OnEnable and from menu setup during Initialize, so it must return
            // quietly when navigation is missing or disabled.
            if (navigation == null || !navigation.enabled) return;
            
            this.navigation.Clear();

            var navContent = ContentView as INavigableLegacy;

            var (menuTop, menu) = ContentMenuView.GetBorderNodes(navigation);

            var (top, bottom, custom) = navContent != null ? navContent.GetBorderNodes(navigation) : (null, null, null);

            // The top menu node is the default focus whether or not the content view takes part in
            // navigation.
            navigation.Default = menuTop; //set this as default nav
            
            ContentMenuView.Navigation(navigation, top, bottom, custom);
            // Content navigation links back to the menu top, the first menu node if there is one,
            // and the menu's transform.
            navContent?.Navigation(navigation, menuTop, menu.Count > 0 ? menu[0] : null, ContentMenuView != null ? ContentMenuView.RectTransform : null);

            navigation.UpdateTopology();
        }
    }
}
