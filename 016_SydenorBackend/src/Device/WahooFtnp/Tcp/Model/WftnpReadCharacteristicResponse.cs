/*
 * Result of a characteristic read: the characteristic id and the bytes returned.
 */
using System;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp.Model
{
	public class WftnpReadCharacteristicResponse
	{
		public Guid CharacteristicId { get; }
		public byte[] Data { get; }
		public WftnpReadCharacteristicResponse(Guid characteristicId, byte[] data)
		{
			CharacteristicId = characteristicId;
			Data = data;
		}

		public override string ToString()
		{
			// Interpolating a byte[] prints its type name, so no payload bytes appear in this
			// text.
			return $"{nameof(CharacteristicId)}: {CharacteristicId}, " +
			       $"{nameof(Data)}: {Data}";
		}
	}
}
