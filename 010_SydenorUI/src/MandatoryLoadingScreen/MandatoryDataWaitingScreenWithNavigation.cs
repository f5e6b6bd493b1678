/*
 * Adds focus navigation to the waiting screen. While loading, nothing is selected and there is no
 * default. When the retry view appears, the quit and retry buttons are linked left and right with
 * quit as the default. The graph is also built on Start so the error buttons are registered from
 * the beginning.
 */
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.MandatoryLoadingScreen
{
    public class MandatoryDataWaitingScreenWithNavigation : MandatoryDataWaitingScreen
    {
        private UINavigation navigation;

        protected override void Initialize()
        {
            base.Initialize();

            navigation = AddComponent<UINavigation>();
        }

        protected override void Start()
        {
            base.Start();
            UpdateNavigation();
        }

        public override void ShowLoading()
        {
            base.ShowLoading();
            
            // Focus is dropped so the hidden error buttons cannot stay selected during loading.
            navigation.Deselect();
            navigation.Default = null;
        }

        public override void ShowRetry()
        {
            base.ShowRetry();
            
            UpdateNavigation();
        }

        private void UpdateNavigation()
        {
            // Cleared before adding so each retry rebuilds the graph.
            navigation.Clear();
            Node quitNode = navigation.Add(errorView.QuitButton.ButtonComponent);
            Node retryNode = navigation.Add(errorView.RetryButton.ButtonComponent);

            
            quitNode.Right(retryNode);
            retryNode.Left(quitNode);    
            
            // Quit takes focus first when the error view appears.
            navigation.Default = quitNode;
            navigation.UpdateTopology();
        }
    }
}
