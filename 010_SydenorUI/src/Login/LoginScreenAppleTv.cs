/*
 * Desktop login screen variant whose NavigateToHome is always true.
 */
namespace Sydenor.UI.Login
{
    public class LoginScreenAppleTv : LoginScreenDesktop
    {
        public override bool NavigateToHome => true;
    }
}
