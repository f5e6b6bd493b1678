/*
 * Turns a VirtualShiftingState into three JSON flags named supported, enabled and integrated.
 */
using System.Text.Json.Serialization;
using Sydenor.Backend.Device;

namespace Sydenor.Backend.Activity.Model
{
    public class VirtualShiftingData
    {
        [JsonPropertyName("supported")]
        public bool Supported { get; set; }

        [JsonPropertyName("enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("integrated")]
        public bool Integrated { get; set; }

        /// <summary>
        /// SupportedOff sets only Supported, SupportedOn sets Supported and Enabled, and Integrated
        /// sets all three. Any other state leaves all three false. So Integrated always implies
        /// Enabled, and Enabled always implies Supported.
        /// </summary>
        public static VirtualShiftingData FromState(VirtualShiftingState state)
            => new VirtualShiftingData
            {
                Supported = state == VirtualShiftingState.SupportedOff ||
                            state == VirtualShiftingState.SupportedOn ||
                            state == VirtualShiftingState.Integrated,
                Enabled = state == VirtualShiftingState.SupportedOn ||
                          state == VirtualShiftingState.Integrated,
                Integrated = state == VirtualShiftingState.Integrated
            };
    }
}
