/*
 * Remote control with a connection flag, control type, and an event for each received command.
 */
using System;

namespace Sydenor.Backend.Device.RemoteControl
{
    public interface IRemoteControlController
    {
        bool IsConnected { get; }
        RemoteControlType ControlType { get; }
        event Action<RemoteControlCommandType> OnCommandReceived;
    }
}
