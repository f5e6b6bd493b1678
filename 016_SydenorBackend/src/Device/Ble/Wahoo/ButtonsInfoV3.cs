/*
 * Decodes a fixed sixteen-byte button block into sixteen states, one per byte, taking each state
 * from IsBit7Set on the byte at the matching index. Unlike ButtonsInfo there are no presence
 * flags, so every state is always read and the layout never shifts. BikeShifterButtonV3 passes it
 * the bytes after its two-byte flags word. Some states are exposed under hood-direction names and
 * the rest as C plus their byte index. Equality, hashing, copying and ToString cover all sixteen
 * fields plus the runtime type.
 */
namespace Sydenor.Backend.Device.Ble.Wahoo
{
	public record ButtonsInfoV3
	{
		/// <summary>
		/// Fields are declared in byte order, index 0 to 15, and are readonly, so an instance never
		/// changes after parsing.
		/// </summary>
		private readonly bool button0;

		private readonly bool leftHoodNorth;

		private readonly bool leftHoodSouth;

		private readonly bool button3;

		private readonly bool button4;

		private readonly bool button5;

		private readonly bool button6;

		private readonly bool rightHoodNorth;

		private readonly bool rightHoodSouth;

		private readonly bool button9;

		private readonly bool button10;

		private readonly bool button11;

		/// <summary>
		/// The four west and east fields come last, at bytes 12 to 15, after the twelve earlier
		/// positions.
		/// </summary>
		private readonly bool leftHoodWest;

		private readonly bool leftHoodEast;

		private readonly bool rightHoodWest;

		private readonly bool rightHoodEast;

		/// <summary>
		/// Returns the exact type, so Equals treats a derived record as different even when all
		/// sixteen states match.
		/// </summary>
		protected virtual global::System.Type EqualityContract
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return typeof(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfoV3);
			}
		}

		/// <summary>
		/// Requires the whole block up front; unlike ButtonsInfo it has no shortcut that accepts
		/// empty input.
		/// </summary>
		public ButtonsInfoV3(global::System.Byte[] data)
		{
			// Null and short arrays both throw ArgumentOutOfRangeException. Bytes after index 15
			// are ignored, so a longer array is accepted.
			if (data == null || data.Length < 16)
			{
				throw new global::System.ArgumentOutOfRangeException("data", "ButtonsInfo data length must be at least 16 bytes");
			}
			// Each field reads the byte at its own index, independent of the others. Example: when
			// byte 7 passes IsBit7Set, rightHoodNorth is true, and no other field depends on that
			// byte. Moving a line here moves a button to another byte position.
			button0 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[0]);
			leftHoodNorth = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[1]);
			leftHoodSouth = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[2]);
			button3 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[3]);
			button4 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[4]);
			button5 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[5]);
			button6 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[6]);
			rightHoodNorth = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[7]);
			rightHoodSouth = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[8]);
			button9 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[9]);
			button10 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[10]);
			button11 = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[11]);
			leftHoodWest = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[12]);
			leftHoodEast = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[13]);
			rightHoodWest = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[14]);
			rightHoodEast = global::Sydenor.Backend.Device.Ble.Wahoo.WahooFlagUtils.IsBit7Set(data[15]);
		}

		/// <summary>
		/// Properties without a hood name are named C plus the byte index they come from: C0 is
		/// data[0], C3 to C6 are data[3] to data[6], and C9 to C11 are data[9] to data[11].
		/// </summary>
		public bool C0
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button0;
			}
		}

		/// <summary>
		/// The Selected properties return the hood fields unchanged: left north and south come from
		/// bytes 1 and 2, and right north and south from bytes 7 and 8.
		/// </summary>
		public bool LeftHoodNorthSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftHoodNorth;
			}
		}

		public bool LeftHoodSouthSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftHoodSouth;
			}
		}

		public bool C3
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button3;
			}
		}

		public bool C4
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button4;
			}
		}

		public bool C5
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button5;
			}
		}

		public bool C6
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button6;
			}
		}

		public bool RightHoodNorthSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightHoodNorth;
			}
		}

		public bool RightHoodSouthSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightHoodSouth;
			}
		}

		public bool C9
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button9;
			}
		}

		public bool C10
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button10;
			}
		}

		public bool C11
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return button11;
			}
		}

		/// <summary>
		/// Left west and east come from bytes 12 and 13, and right west and east from bytes 14 and
		/// 15.
		/// </summary>
		public bool LeftHoodWestSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftHoodWest;
			}
		}

		public bool LeftHoodEastSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return leftHoodEast;
			}
		}

		public bool RightHoodWestSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightHoodWest;
			}
		}

		public bool RightHoodEastSelected
		{
			[global::System.Runtime.CompilerServices.CompilerGenerated]
			get
			{
				return rightHoodEast;
			}
		}

		/// <summary>
		/// Yields "ButtonsInfoV3 { C0 = False, LeftHoodNorthSelected = True, and so on up to
		/// RightHoodEastSelected = False }". The trailing space is added because PrintMembers
		/// reports that it wrote members.
		/// </summary>
		public override string ToString()
		{
			global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
			stringBuilder.Append("ButtonsInfoV3");
			stringBuilder.Append(" { ");
			if (PrintMembers(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Lists the properties in byte order with their True or False text. The execution-stack
		/// check throws InsufficientExecutionStackException instead of overflowing when called very
		/// deep, and a derived record can override this method to add members.
		/// </summary>
		protected virtual bool PrintMembers(global::System.Text.StringBuilder builder)
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			builder.Append("C0 = ");
			builder.Append(C0.ToString());
			builder.Append(", LeftHoodNorthSelected = ");
			builder.Append(LeftHoodNorthSelected.ToString());
			builder.Append(", LeftHoodSouthSelected = ");
			builder.Append(LeftHoodSouthSelected.ToString());
			builder.Append(", C3 = ");
			builder.Append(C3.ToString());
			builder.Append(", C4 = ");
			builder.Append(C4.ToString());
			builder.Append(", C5 = ");
			builder.Append(C5.ToString());
			builder.Append(", C6 = ");
			builder.Append(C6.ToString());
			builder.Append(", RightHoodNorthSelected = ");
			builder.Append(RightHoodNorthSelected.ToString());
			builder.Append(", RightHoodSouthSelected = ");
			builder.Append(RightHoodSouthSelected.ToString());
			builder.Append(", C9 = ");
			builder.Append(C9.ToString());
			builder.Append(", C10 = ");
			builder.Append(C10.ToString());
			builder.Append(", C11 = ");
			builder.Append(C11.ToString());
			builder.Append(", LeftHoodWestSelected = ");
			builder.Append(LeftHoodWestSelected.ToString());
			builder.Append(", LeftHoodEastSelected = ");
			builder.Append(LeftHoodEastSelected.ToString());
			builder.Append(", RightHoodWestSelected = ");
			builder.Append(RightHoodWestSelected.ToString());
			builder.Append(", RightHoodEastSelected = ");
			builder.Append(RightHoodEastSelected.ToString());
			return true;
		}

		/// <summary>
		/// Mixes the contract type and each field in byte order, multiplying the accumulated value
		/// by -1521134295 at every step and letting overflow wrap. It must use exactly the fields
		/// that Equals compares, so that equal values share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			return (((((((((((((((global::System.Collections.Generic.EqualityComparer<global::System.Type>.Default.GetHashCode(EqualityContract) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button0)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftHoodNorth)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftHoodSouth)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button3)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button4)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button5)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button6)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightHoodNorth)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightHoodSouth)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button9)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button10)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(button11)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftHoodWest)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(leftHoodEast)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightHoodWest)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(rightHoodEast);
		}

		/// <summary>
		/// The same reference is equal, and null or a different contract is not. Otherwise all
		/// sixteen states must match pair by pair.
		/// </summary>
		public virtual bool Equals(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfoV3 other)
		{
			return ((object)this == other || (object)other != null && EqualityContract == other.EqualityContract && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button0, other.button0) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftHoodNorth, other.leftHoodNorth) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftHoodSouth, other.leftHoodSouth) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button3, other.button3) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button4, other.button4) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button5, other.button5) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button6, other.button6) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightHoodNorth, other.rightHoodNorth) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightHoodSouth, other.rightHoodSouth) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button9, other.button9) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button10, other.button10) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(button11, other.button11) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftHoodWest, other.leftHoodWest) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(leftHoodEast, other.leftHoodEast) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightHoodWest, other.rightHoodWest) && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(rightHoodEast, other.rightHoodEast));
		}

		/// <summary>
		/// Copy constructor behind with expressions; it clones the sixteen states directly. A new
		/// field therefore has to be added here, in Equals, in GetHashCode and in PrintMembers.
		/// </summary>
		protected ButtonsInfoV3(global::Sydenor.Backend.Device.Ble.Wahoo.ButtonsInfoV3 original)
		{
			button0 = original.button0;
			leftHoodNorth = original.leftHoodNorth;
			leftHoodSouth = original.leftHoodSouth;
			button3 = original.button3;
			button4 = original.button4;
			button5 = original.button5;
			button6 = original.button6;
			rightHoodNorth = original.rightHoodNorth;
			rightHoodSouth = original.rightHoodSouth;
			button9 = original.button9;
			button10 = original.button10;
			button11 = original.button11;
			leftHoodWest = original.leftHoodWest;
			leftHoodEast = original.leftHoodEast;
			rightHoodWest = original.rightHoodWest;
			rightHoodEast = original.rightHoodEast;
		}
	}
}
