/*
 * Base for FE data pages. It rejects any page outside the data-page range and keeps the high
 * nibble of byte 7 as status bits.
 */
using System;

using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.FitnessEquipment
{
	public abstract class FeDataPageValue : BaseFePageValue
	{
		/// <summary>
		/// Only the lowest three bits give the state, so bits 0b1011 give state 0b011.
		/// </summary>
		public FeGeneralStatus GeneralStatus => (FeGeneralStatus)((byte)generalStatusBits & 0b111);

		public bool LapToggle => generalStatusBits.HasFlag(FeGeneralStatusBits.LapToggle);

		private readonly FeGeneralStatusBits generalStatusBits;

		protected FeDataPageValue(byte[] data) : base(data)
		{
			if (!IsDataPage())
			{
				throw new ArgumentException("Data " + data.ToHexString() + " are not from FE Data Page");
			}

			generalStatusBits = (FeGeneralStatusBits)data.Msn(7);
		}
	}
}
