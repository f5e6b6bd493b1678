namespace Sydenor.Backend.Device.RemoteControl
{
    /// <summary>
    /// Message published when one remote control input is recognised.
    /// </summary>
    public class RemoteControlCommandReceivedMessage
    {
        public RemoteControlCommandReceivedMessage(string deviceId, RemoteControlType type, RemoteControlInput input)
        {
            this.DeviceId = deviceId;
            this.Type = type;
            this.Input = input;
        }

        public string DeviceId { get; }

        public RemoteControlType Type { get; }

        /// <summary>
        /// The recognised input - <see cref="RemoteControlInput.Command"/> is the command shifting maps.
        /// </summary>
        public RemoteControlInput Input { get; }

        /// <summary>
        /// The command shifting maps.
        /// </summary>
        public RemoteControlCommandType Command => this.Input.Command;
    }
}
