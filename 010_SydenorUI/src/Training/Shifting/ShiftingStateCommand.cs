/*
 * Empty command that asks the shifting command processor to publish the current shifting state.
 */
using Sydenor.Backend.Device.Shifting;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Sys.AppCommand;
using UnityEngine;

namespace Sydenor.UI.Training.Shifting
{
    public class ShiftingStateCommand : IAppCommand { }
}
