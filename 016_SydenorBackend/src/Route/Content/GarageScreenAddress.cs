/*
 * Addresses the garage screen, always as ScreenType.Garage with empty parameters. It carries an
 * optional avatar preset and a settable current-avatar editing flag, which defaults to true.
 */
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.ContentProvider;

namespace Sydenor.Backend.Route.Content
{
	public class GarageScreenAddress : BaseScreenAddress
	{
		public AvatarGaragePresetData Preset { get; }
		public bool IsEditingCurrentAvatar { get; set; }

		public GarageScreenAddress(AvatarGaragePresetData preset = null, bool isEditingCurrentAvatar = true) :
			base(ScreenType.Garage, AddressParameters.Empty)
		{
			Preset = preset;
			IsEditingCurrentAvatar = isEditingCurrentAvatar;
		}
	}
}
