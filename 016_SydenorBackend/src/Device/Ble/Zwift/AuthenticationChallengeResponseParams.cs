/*
 * Carries caller-supplied bytes as a payload: GenerateBytes returns that same array unchanged,
 * with no message id and no protobuf encoding.
 */
using Sydenor.Backend.Device.Ble.Zwift.Zp;

namespace Sydenor.Backend.Device.Ble.Zwift
{
    public class AuthenticationChallengeResponseParams : BaseParams
    {
        private readonly byte[] rawData;

        public AuthenticationChallengeResponseParams(byte[] data)
        {
            rawData = data;
        }

        protected override byte[] GenerateBytes()
        {
            return rawData;
        }
    }
}
