/*
 * Routes content-menu button clicks to screen-stack navigation: a back button pops the top screen,
 * a user-menu button toggles its target screen, and a content-menu button navigates to its
 * address. UserData needs the profile manager that Awake fetches, so it works only after Awake has
 * run.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.UI.Controller;
using Sydenor.UI.Common.ScreenSystem;
using Caliburn.Micro;
using Sydenor.UI.ContentMenu.Buttons;

namespace Sydenor.UI.ContentMenu
{
	public class ContentMenuController : ViewController
	{
		private IUserProfileManager userProfileManager;

		public IUserProfile UserData => userProfileManager.GetUser();

		protected override void Awake()
		{
			base.Awake();

			userProfileManager = IoC.Get<IUserProfileManager>();
		}

		public void ButtonClicked(BaseContentMenuButton button)
		{
			switch (button)
			{
				case BackContentMenuButton _:
					Screens.Pop(Screens.TopScreen);
					return;

				case UserMenuButton userMenuButton:
					PopupContentMenuButtonNavigate(userMenuButton.Address);
					return;

				case ContentMenuButton contentMenuButton:
					ContentMenuButtonNavigate(contentMenuButton.Address);
					return;
				default:
					return;
			}
		}

		private void PopupContentMenuButtonNavigate(IScreenAddress address)
		{
			// Clicking a user-menu button while its own screen is current closes that screen, so
			// the button acts as a toggle.
			if (Screens.CurrentAddress.Equals(address))
			{
				Screens.Pop(Screens.TopScreen);
			}
			else
			{
				ContentMenuButtonNavigate(address);
			}
		}

		private void ContentMenuButtonNavigate(IScreenAddress address)
		{
			Screens.NavigateTo(address);
		}
	}
}
