/*
 * Addresses the slope-control workout detail screen, with an empty parameter set and no other
 * state.
 */
namespace Sydenor.Backend.ContentProvider
{
  public class SlopeControlWorkoutDetailScreenAddress : BaseScreenAddress
  {
    public SlopeControlWorkoutDetailScreenAddress() : base(
      ScreenType.SlopeControlWorkoutDetailScreen,
      AddressParameters.Empty
    ) { }
  }
}
