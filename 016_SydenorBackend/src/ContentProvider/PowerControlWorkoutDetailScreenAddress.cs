/*
 * Addresses the power-control workout detail screen, with an empty parameter set and no other
 * state.
 */
namespace Sydenor.Backend.ContentProvider
{
  public class PowerControlWorkoutDetailScreenAddress : BaseScreenAddress
  {
    public PowerControlWorkoutDetailScreenAddress() : base(
      ScreenType.PowerControlWorkoutDetailScreen,
      AddressParameters.Empty
    ) { }
  }
}
