/*
 * Desktop tutorial screen that, after base initialization, adds a UINavigation component and
 * refreshes navigation.
 */
using Sydenor.UI.Common.Navigation;

namespace Sydenor.UI.Tutorial.NewUserTutorial
{
    public class NewUserTutorialDesktopScreen : NewUserTutorialScreen
    {
        protected override void Initialize()
        {
            base.Initialize();
            
            navigation = gameObject.AddComponent<UINavigation>();
            UpdateNavigation();
        }
    }
}
