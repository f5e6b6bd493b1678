/*
 * Base for workout screens: adds a background image and, unless a subclass turns it off, a top
 * bar. It can also create a full-screen loading overlay on demand, and it scales widths designed
 * for a 1920-wide layout to the current width. Every helper checks for null first, so callers may
 * show, hide or refresh parts that were never created.
 */
namespace Sydenor.UI.Workout.Common
{
    using System;
    using Sydenor.UI.Common.ScreenSystem;
    using Sydenor.UI.Common.Screens;
    using Sydenor.UI.Workout.Common.LoadingIndicator;
    using Sydenor.UI.Workout.Common.TopBar;
    using global::PeldaRia.UI;
    using global::PeldaRia.UI.Dialogs;
    using UnityEngine;

    public class BaseWorkoutScreen : BaseScreen, IScaling<DashboardScaling>
    {
        public const string BackButtonPath = "Images/Design3/icon-arrow-left";

        protected const float ReferenceWidth = 1920;
        protected const float SideInset = 160;

        protected TopBarView topBar;
        protected FullScreenLoadingIndicatorView loadingIndicatorView;

        /// <summary>
        /// Subclasses return false to skip creating the top bar. The activity-indicator and refresh
        /// calls then do nothing.
        /// </summary>
        protected virtual bool CreateTopBarOnInitialize => true;

        public virtual float VerticallScrollOffsetTop { get; } = 100;
        public virtual float VerticallScrollOffsetBottom { get; } = 100;

        public virtual UIScrollView GetMainScrollView()
        {
            return null;
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            if (CreateTopBarOnInitialize)
            {
                CreateTopBar();
            }
        }

        public void ShowActivityIndicator()
        {
            if (topBar != null)
            {
                topBar.ShowActivityIndicator();
            }
        }

        public void HideActivityIndicator()
        {
            if (topBar != null)
            {
                topBar.HideActivityIndicator();
            }
        }

        /// <summary>
        /// The overlay is created on the first call only. Later calls reuse it and just replace the
        /// message and the cancel action, so passing nulls clears the ones set before. Flagging
        /// layout lets LayoutChildren stretch the new overlay over the whole screen.
        /// </summary>
        public virtual void ShowLoadingIndicator(string message = null, Action cancelAction = null)
        {
            if (loadingIndicatorView == null)
            {
                loadingIndicatorView = UIRect.Create<FullScreenLoadingIndicatorView>(transform);
                loadingIndicatorView.name = nameof(loadingIndicatorView);
                NeedsLayoutChildren = true;
            }
            SetLoadingIndicatorMessage(message);
            SetLoadingIndicatorCancelAction(cancelAction);
        }

        /// <summary>
        /// Destroys the overlay rather than hiding it and clears the field, so the next
        /// ShowLoadingIndicator builds a fresh one.
        /// </summary>
        public virtual void HideLoadingIndicator()
        {
            if (loadingIndicatorView != null)
            {
                Destroy(loadingIndicatorView.gameObject);
                loadingIndicatorView = null;
            }
        }

        public void SetLoadingIndicatorMessage(string text)
        {
            if (loadingIndicatorView != null)
            {
                loadingIndicatorView.SetMessage(text);
            }
        }

        public void SetLoadingIndicatorCancelAction(Action action)
        {
            if (loadingIndicatorView != null)
            {
                loadingIndicatorView.SetCancelAction(action);
            }
        }

        public void RefreshTopBar()
        {
            if (topBar != null)
            {
                topBar.Refresh();
            }
        }

        private void CreateTopBar()
        {
            topBar = UIRect.Create<TopBarView>(transform);
            topBar.name = nameof(topBar);
        }

        protected override UIDialogsView CreateDialogsView()
        {
            var view = base.CreateDialogsView();
            view.ModalOverlayColor = Sydenor.UI.Common.Consts.Colors.Workouts.Black80;
            return view;
        }

        /// <summary>
        /// The top bar is pinned to the top-left corner at full width. The loading overlay covers
        /// the whole screen.
        /// </summary>
        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            if (topBar != null)
            {
                topBar.Position = new Vector2(0, 0);
                topBar.Width    = Width;
            }
            if (loadingIndicatorView != null)
            {
                loadingIndicatorView.Position = new Vector2(0,0);
                loadingIndicatorView.Size = Size;
            }
        }

        /// <summary>
        /// Scales a width designed for the 1920-wide layout by the ratio of the content widths,
        /// with the 160-unit side insets left out. Example: at Width 1280 the ratio is (1280 − 320)
        /// / (1920 − 320) = 0.6, so 100 becomes 60. A screen 320 wide or narrower returns 0 instead
        /// of a negative width.
        /// </summary>
        protected float FromReferenceWidth(float referenceWidth)
        {
            var width = Width;
            if (width == BaseWorkoutScreen.ReferenceWidth)
            {
                return referenceWidth;
            }
            var widthWithoutSideInsets = width - 2 * SideInset;
            var referenceContentWidth = BaseWorkoutScreen.ReferenceWidth - 2 * SideInset;
            var ratio = widthWithoutSideInsets / referenceContentWidth;
            if (ratio <= 0)
            {
                return 0;
            }
            return ratio * referenceWidth;
        }
    }
}
