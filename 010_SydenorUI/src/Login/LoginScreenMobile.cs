/*
 * Mobile login screen whose UpdateNavigation builds no focus graph.
 */
namespace Sydenor.UI.Login
{
    public class LoginScreenMobile : LoginScreenBase
    {
        protected override void UpdateNavigation()
        {
        }
    }
}
