/*
 * Login view states: login or password, with Login the default.
 */
namespace Sydenor.UI.Login
{
    public enum LoginViewState
    {
        Login,
        Password
    }
}
