/*
 * Resolves the current user profile from the IoC container once in Awake and exposes it for the
 * progress view's unit formatting.
 */
using Caliburn.Micro;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.GlobalChallenge.Content
{
	public class GlobalChallengeDetailProgressViewController : ViewController
	{
		public IUserProfile User { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			User = IoC.Get<IUserProfileManager>().GetUser();
		}
	}
}
