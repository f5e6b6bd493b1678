/*
 * Callback for a radio interface reporting its new state, passing itself.
 */
namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public delegate void AntStateChangedCallback(IAntHwInterface sender, AntState state);
}
