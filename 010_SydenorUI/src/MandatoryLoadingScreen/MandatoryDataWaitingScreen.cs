/*
 * Full-screen waiting screen that hides the top bar and holds a loading view and an error view,
 * both sized to the screen, with one hidden whenever the other is shown. A controller component
 * added in Awake drives it through ShowLoading and ShowRetry. The error view's quit exits the
 * application with code 0, and its retry calls back into the controller to load again.
 */
using Sydenor.UI.Common.Buttons;
using Sydenor.UI.Workout.Common;
using PeldaRia.UI;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Styles;
using Sydenor.Backend;
using Sydenor.Backend.Utils;

namespace Sydenor.UI.MandatoryLoadingScreen
{
    public class MandatoryDataWaitingScreen : BaseWorkoutScreen
    {
        private MandatoryDataLoadingView loadingView;
        protected MandatoryDataErrorView errorView;

        public MandatoryDataWaitingScreenController ScreenController { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            // Initialize binds RetryAction to this controller's method, so the controller must
            // already exist by then.
            ScreenController = AddComponent<MandatoryDataWaitingScreenController>();
        }

		protected override void Initialize()
        {
            base.Initialize();

            topBar.Active = false;

            loadingView = Create<MandatoryDataLoadingView>(transform);
            loadingView.name = "loadingView";

            errorView = Create<MandatoryDataErrorView>(transform);
            errorView.name = "errorView";
            errorView.QuitAction = () =>
            {
                ApplicationUtils.Quit(0);
            };
            errorView.RetryAction = ScreenController.LoadMandatoryData;
            // The screen starts in the loading state; the error view only appears through
            // ShowRetry.
            errorView.Hidden = true;
        }

        public virtual void ShowLoading()
        {
            loadingView.Hidden = false;
            errorView.Hidden = true;
        }

        public virtual void ShowRetry()
        {
            loadingView.Hidden = true;
            errorView.Hidden = false;
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            // Both views cover the whole screen, so toggling Hidden is all that switches between
            // them.
            loadingView.Size = Size;
            errorView.Size = Size;
        }
    }
}
