/*
 * Wraps a workout tile view model in an addressable tile container and decides whether the FTP
 * test promo is shown.
 */
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Workout.Content.Container
{
    public class WorkoutTileContainer : TileContainer<WorkoutTileViewModel>
    {
        public bool ShowFtpTestsPromo { get; }

        public WorkoutTileContainer(IAddressable address, WorkoutTileViewModel vm, bool showFtpTestsPromo = false) : base(address, vm)
        {
            // The promo shows if either the caller or the view model asks for it, so passing false
            // never clears a true flag.
            ShowFtpTestsPromo = showFtpTestsPromo || vm.ShowFtpTestPromo;
        }
    }
}
